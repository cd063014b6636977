// The named scenes outside the build list: the intro movie and the wheel example.
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Composes the two named scenes that Session registers as "movie" and "wheel".
    /// </summary>
    static class Extras
    {
        /// <summary>
        /// Each Movie composition sets this array, so Session.Show can list which of the three
        /// zombie groups are active. It keeps the array from the latest Movie call.
        /// </summary>
        public static GameObject[] groups;

        public static void Movie()
        {
            var director = Add<DirectorScript>(Obj("Director", null));
            director.cams = new Camera[3];
            // Three cameras, named Cam1 to Cam3, all sit at (0, 0, -10).
            for (int i = 0; i < 3; i++) director.cams[i] = Obj("Cam" + (i + 1), new Vector3(0, 0, -10), null, typeof(Camera)).GetComponent<Camera>();
            Vector3[] points = { new Vector3(0, 2, -12), new Vector3(0, 2, -6), new Vector3(0, 1, -3), new Vector3(20, 3, -8),
                new Vector3(20, 1, -4), new Vector3(40, 2, -6), new Vector3(40, 2, -5.2f) };
            // Each point becomes its own root object named "Point", and the director keeps their
            // transforms in the array's order.
            director.points = System.Array.ConvertAll(points, v => Obj("Point", v, null).transform);
            director.zombieGroup1 = Group("ZombieGroup1", new Vector3(0, 4, 0), 3, out director.zombies1, new Vector3(0, -1, 0));
            director.zombieGroup2 = Group("ZombieGroup2", new Vector3(20, 4, 0), 4, out director.zombies2, new Vector3(-1, 0, 0));
            director.zombieGroup3 = Group("ZombieGroup3", new Vector3(40, 6, 0), 5, out director.zombies3, new Vector3(0, -1, 0));
            director.chars1 = Survivors("Survivor1", new Vector3(0, -2, 0), 1);
            director.chars2 = Survivors("Survivor2", new Vector3(18, 0, 0), 2);
            director.chars3 = Survivors("Survivor3", new Vector3(40, 0, 0), 2);
            groups = new[] { director.zombieGroup1, director.zombieGroup2, director.zombieGroup3 };
        }

        static GameObject Group(string name, Vector3 position, int count, out GameObject[] zombies, Vector3 direction)
        {
            GameObject group = Obj(name, position, null);
            zombies = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                GameObject z = Visual("MovieZombie" + i, group.transform);
                // Zombies stand in a row along x at i - count / 2. With count 4 that gives -2, -1,
                // 0 and 1, and with count 3 it gives -1.5, -0.5 and 0.5.
                z.transform.localPosition = new Vector3(i - count / 2f, 0, 0);
                var mz = z.AddComponent<MovieZombie>();
                mz.anim = z.GetComponent<Animator>(); mz.direction = direction; mz.speed = 0.6f;
                zombies[i] = Inactive(z);
            }
            // Every zombie and the group itself start inactive, and Inactive returns the object it
            // is given.
            return Inactive(group);
        }

        static GameObject[] Survivors(string name, Vector3 position, int count)
        {
            var chars = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                // Each survivor's name gets a letter per index, so a count of 2 gives Survivor2a
                // and Survivor2b, one unit apart along x.
                GameObject s = Visual(name + (char)('a' + i));
                s.transform.position = position + new Vector3(i, 0, 0);
                var mc = s.AddComponent<MovieCharacter>();
                mc.anim = s.GetComponent<Animator>(); mc.direction = Vector3.down; mc.speed = 0.8f;
                chars[i] = Inactive(s);
            }
            return chars;
        }

        public static void Wheel()
        {
            Obj("WheelCamera", new Vector3(0, 0, -5), null, typeof(Camera));
            GameObject wheel = Obj("Wheel", null);
            // The wheel's Rigidbody has gravity off. Session.Show reads its angular velocity x and
            // the _MotionAmount float from the MotionVectors renderer's material.
            wheel.AddComponent<Rigidbody>().useGravity = false;
            var controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 20;
            var renderer = Obj("MotionVectors", wheel.transform).AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            controller.motionVectorRenderer = renderer;
        }
    }
}
