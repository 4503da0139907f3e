using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A level: its projection, its collision map and paths, its units, waves and end.
    public class BattleTests
    {
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }

        // A tap on the screen where a ground point is drawn comes back to that point, as
        // UnitCommander turns the level camera's ray into a ground position.
        [Fact]
        public void TapOnADrawnGroundPointFindsThatPoint()
        {
            GameRun.Boot();
            Camera camera = Camera.main;
            camera.transform.position = new Vector3(2f, -1f, -10f);

            foreach (Vector3 ground in new[] { new Vector3(0f, 0f, 0f), new Vector3(3.5f, 0f, -2f), new Vector3(-4f, 0f, 6.25f) })
            {
                Vector3 screen = IsoUtility.Vec3DToScreen(ground);
                Ray ray = camera.ScreenPointToRay(screen);
                Near(ground, IsoUtility.VecIsoTo3D(ray.origin, 0));
            }
            // A point in the air comes back from its iso position at its own height.
            Vector3 air = new Vector3(1f, 2.5f, -3f);
            Near(air, IsoUtility.VecIsoTo3D(IsoUtility.Vec3DToIso(air), air.y));
        }

        // The projection keeps lengths, as a camera view does, so ranges drawn on the level look
        // as long as they are.
        [Fact]
        public void ProjectionKeepsDistances()
        {
            GameRun.Boot();
            Vector3 a = new Vector3(1f, 0f, 2f), b = new Vector3(-3f, 1.5f, 4f);

            Assert.Equal((a - b).magnitude, (IsoUtility.Vec3DToIso(a) - IsoUtility.Vec3DToIso(b)).magnitude, 3);
            // Further along the ground is further from the camera.
            Assert.True(IsoUtility.Vec3DToIso(new Vector3(1f, 0f, 1f)).z > IsoUtility.Vec3DToIso(Vector3.zero).z);
            Assert.Equal(5f, IsoUtility.HoritalDistance(new Vector3(0f, 7f, 0f), new Vector3(3f, 0f, 4f)), 4);
        }

        // A drawn model stands where its unit is and faces the way its unit faces.
        [Fact]
        public void DrawnModelFollowsItsUnitOnTheIsoPlane()
        {
            GameRun.Boot();
            GameObject model = Resources.Load<GameObject>("Test/Model");
            model.AddComponent<MeshRenderer>();
            GameObject unit = new GameObject("unit");
            IsoRenderer renderer = unit.AddComponent<IsoRenderer>();
            renderer.RenderPrefab = model.transform;
            renderer.CurColor = Color.red;

            unit.transform.position = new Vector3(2f, 0f, -1f);
            unit.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineLoop.Frame();
            EngineLoop.Frame();

            Transform drawn = renderer.RenderObj;
            Near(IsoUtility.Vec3DToIso(unit.transform.position), drawn.position);
            Near(IsoUtility.Vec3DToIso(unit.transform.forward), drawn.rotation * Vector3.forward);
            Assert.Equal(Color.red, drawn.GetComponent<MeshRenderer>().material.color);

            renderer.enabled = false;
            Assert.False(drawn.gameObject.activeSelf);
            Object.Destroy(unit);
            EngineLoop.RunFrames(2);
            Assert.True(drawn == null);
        }
    }
}
