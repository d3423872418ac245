/*
 * Builds a scene of a camera, a ground layer, a wizard and two patrolling enemies, then turns each
 * line of standard input into inputs and engine frames and prints a status line. Build clears the
 * static Scene and wires up components and prefabs. Run either presses one input for a single 0.02
 * s frame or runs whole seconds of frames. It then reports positions, animator flags and counts of
 * objects by tag. Run needs Build to have run first, since it looks up the Player and the main
 * camera.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;

// The host's part: builds the scene, feeds the player's commands and runs frames.
public static class Program
{
    public static void Main()
    {
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    public static void Build()
    {
        Scene.Clear();
        // The camera starts at (0, 17, -8) while the wizard is at the origin; the tests expect it
        // to keep that offset as he moves.
        Camera.main = Make("MainCamera", 0, 0, 17, -8).AddComponent<Camera>();
        Make("Ground", 0, 0, 0, 0).layer = 8;
        var magic = Prefab("Magic", .1f);
        magic.AddComponent<MeshRenderer>();
        var ball = magic.AddComponent<Magic>();
        ball.speed = 10;
        ball.magicExp = Prefab("Explosion", 0);

        var wizard = Make("Player", .5f, 0, 0, 0);
        var w = wizard.AddComponent<WizardController>();
        // Bit 8 selects only the Ground object, so the stub's Raycast hits the plane y = 0 and
        // nothing else.
        w.ground.value = 1 << 8;
        w.speed = 5;
        w.dodgePower = 8;
        w.controlCheck = Prefab("ControlCheck", .3f);
        w.mouseEffect = Prefab("MouseEffect", 0);
        w.magic = magic;
        w.animator = wizard.AddComponent<Animator>();
        wizard.AddComponent<Rigidbody>().drag = 5;
        wizard.AddComponent<NavMeshObstacle>();
        // As a child at local (0, 0, 1), the spawn point stays one unit ahead of the wizard and
        // turns with his rotation.
        w.magicSpawn = Make("MagicSpawn", 0, 0, 0, 1, wizard.transform).transform;

        // Patrol points out of the line of fire; two enemies close enough to touch.
        var target1 = Make("Target", .5f, -8, 0, 10);
        var target2 = Make("Target", .5f, 8, 0, 10);
        // With radius .6 each, the two enemies stand 1.1 apart, under the 1.2 sum of their radii,
        // so they touch from the first frame.
        foreach (float x in new[] { -.55f, .55f })
        {
            var enemy = Make("Enemy", .6f, x, 0, 10);
            var ai = enemy.AddComponent<EnemyAI>();
            ai.onlywalk = true;
            ai.target1 = target1;
            ai.target2 = target2;
            ai.wizard = wizard;
            enemy.AddComponent<Rigidbody>();
            enemy.AddComponent<NavMeshAgent>().speed = 1.5f;
            Make("Enemy1", 0, 0, 0, 0, enemy.transform).AddComponent<Animator>();
        }
    }

    static GameObject Make(string tag, float radius, float x, float y, float z, Transform parent = null)
    {
        var g = new GameObject(tag) { tag = tag, transform = { parent = parent, localPosition = new Vector3(x, y, z) } };
        if (radius > 0)
            g.AddComponent<Collider>().radius = radius;
        return g;
    }

    static GameObject Prefab(string tag, float radius)
    {
        var g = Make(tag, radius, 0, 0, 0);
        // Once out of the scene list, a prefab gets no Start, no Update and no collisions;
        // Instantiate only copies it.
        Scene.objects.Remove(g);
        return g;
    }

    // click, dodge or cast at ground point (X, Z) for a frame, or wait S seconds.
    public static string Run(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        // Only three-word commands press an input: mouse button 0 or 1, or the Q key. Any other
        // word gives null and the usage text.
        object press = a.Length == 3 ? a[0] switch { "click" => 0, "dodge" => 1, "cast" => KeyCode.Q, _ => null } : null;
        if (a.Length == 2 && a[0] == "wait")
            for (int i = 0; i < Math.Round(F(1) * 50); i++)
                Scene.Frame(.02f);
        else if (press != null)
        {
            // The camera's ray drops straight down from screen point (X, Z) onto ground point (X,
            // 0, Z).
            Input.mousePosition = new Vector3(F(1), F(2), 0);
            Input.pressed.Add(press);
            // Frame clears the pressed set at its end, so a press lasts exactly one frame.
            Scene.Frame(.02f);
        }
        else
            return "commands: click X Z, dodge X Z, cast X Z, wait S";
        var wizard = GameObject.FindGameObjectWithTag("Player");
        var s = $"t={Time.time:F2} wizard {wizard.transform.position} run={wizard.GetComponent<Animator>().GetBool("run")} camera {Camera.main.transform.position}";
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            var anim = enemy.transform.Find("Enemy1").GetComponent<Animator>();
            s += $" | enemy {enemy.transform.position} chase={enemy.GetComponent<EnemyAI>().attackplayer} walk={anim.GetBool("walk")} run={anim.GetBool("run")} attack={anim.GetBool("attack")}";
        }
        return s + $" | obstacle={wizard.GetComponent<NavMeshObstacle>().enabled} balls={Count("Magic")} explosions={Count("Explosion")} markers={Count("MouseEffect")}/{Count("ControlCheck")}";
    }

    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
}
