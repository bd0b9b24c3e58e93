// The tests drive the example's scenes through its own commands; the engine is one static world, so they run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
