using Example;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-8: menus and screens, store, settings, pause, first run, ads.</summary>
public class MenuTests
{
    [Fact]
    public void MainMenuSelectLevelLoadsTheLevelList()
    {
        Play.Start(null);
        Assert.True(Play.Click("Btn_SelectLevel"));
        Play.Wait(1);
        Assert.Equal("S0_SelectLevel", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Pnl_Content"));
        Assert.Empty(EngineHost.Errors);
    }
}
