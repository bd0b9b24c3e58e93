// The city's other AI drivers, one car each on its own loop west of the start: CarAi, CarAiPoint, SimpleCarAi, VehicleAiInput, VehicleHandler, VehicleInputHandler.
using EVP;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the shared body of each demo AI car: a root object at ground height with a 2 by
        /// 1.5 by 4.5 box collider centered 0.75 up, so the box's bottom rests on y = 0. The body
        /// flag adds a Rigidbody of mass 100. The tag defaults to the vehicle tag, and the CarAi
        /// car overrides it.
        /// </summary>
        static GameObject AiCar(string name, float x, float z, bool body, string tag = Tags.Vehicle)
        {
            GameObject car = Go(name, null, x, 0, z, tag);
            if (body) car.Add<Rigidbody>(r => r.mass = 100);
            car.Box(2, 1.5f, 4.5f, 0.75f);
            return car;
        }

        /// <summary>
        /// Creates an empty parent named after the path and fills it with Loop's four linked corner
        /// points. Callers use either the parent itself or its first child, GetChild(0), as the
        /// starting point.
        /// </summary>
        static Transform Path(string name, float x0, float z0, float x1, float z1)
        {
            Transform path = Go(name).transform;
            Loop(path, name + "Point", x0, z0, x1, z1);
            return path;
        }

        static void AiCars()
        {
            GameObject carAi = AiCar("CarAi_Car", -60, -25, true, "CarAi");
            carAi.Child("Body").Look("Red").gameObject.Add<ColorChanger>();
            // Wheels returns the colliders in front-left, front-right, rear-left, rear-right
            // order, and the four assignments below depend on that order. Passing true also adds a
            // WheelControl mesh object for each wheel.
            WheelCollider[] w = Wheels(carAi, 0.4f, true);
            carAi.Add<CarAi>(c =>
            {
                c.Path = Path("CarAiPath", -60, -20, -100, 20);
                c.WheelFl = w[0]; c.WheelFr = w[1]; c.WheelRl = w[2]; c.WheelRr = w[3];
                c.BrakingMesh = carAi.Child("BrakeLights").Look("BrakeOff");
                c.IdleBrakingLight = Mat("BrakeOff");
                c.ActiveBrakingLight = Mat("BrakeOn");
                c.FrontSensorsHeight = 0.5f;
            });
            // The 8 by 3 by 8 trigger sits at (-60, 0). That is on the first leg of the CarAi
            // loop, which Loop builds from (-60, -20) to (-60, 20).
            Go("BrakingSector", null, -60, 0, 0).Box(8, 3, 8, 1.5f, true).gameObject.Add<BrakingSector>(b => { b.MaxBrakeTorque = 200; b.MinCarSpeed = 10; });

            GameObject carAiPoint = AiCar("CarAiPoint_Car", -60, 35, true);
            carAiPoint.Add<VehicleController>();
            carAiPoint.Add<CarAiPoint>(c => c.PathPoint = Path("CarAiPointPath", -60, 40, -100, 70).GetChild(0));

            GameObject simple = AiCar("SimpleCarAi_Car", -60, 85, true);
            simple.Add<SimpleCarAi>(c => c.Path = Path("SimpleCarAiPath", -60, 90, -100, 120));

            // Turned 180 degrees so the car faces -z, toward its path between z -40 and -70. The
            // trigger child at local z 3.5 is therefore in front of it in that direction.
            GameObject input = AiCar("VehicleAiInput_Car", -60, -35, true).Rotated(180);
            input.Child("Trigger", 0, 0, 3.5f).Box(2, 1.5f, 3, 0.75f, true);
            input.Add<VehicleController>();
            input.Add<VehicleAiInput>(c => c.PathPoint = Path("VehicleAiInputPath", -60, -40, -100, -70).GetChild(0));

            // Built with Go instead of AiCar, so this one has no collider and no Rigidbody: only
            // the vehicle tag, the position and VehicleHandler.
            GameObject handler = Go("VehicleHandler_Car", null, -110, 0, -25, Tags.Vehicle);
            handler.Add<VehicleHandler>(c => c.VehicleRoute = Path("VehicleHandlerRoute", -110, -20, -140, 20));

            GameObject inputHandler = AiCar("VehicleInputHandler_Car", -110, 35, true);
            inputHandler.Add<VehicleController>();
            inputHandler.Add<VehicleInputHandler>(c => c.Path = Path("VehicleInputHandlerPath", -110, 40, -140, 70));
        }
    }
}
