// Scene 1, the tutorial: a short walled course with the tutorial's triggers, the still zombie
// behind which a barrier stands, a crate, the shelter at the end and the tutorial's panels.
using UnityEngine;
using static Host.Build;

namespace Host
{
    static class Tutorial
    {
        public static void Compose()
        {
            Prefabs p = Prefabs.Get();
            // The GameManager object comes first and its scripts last, so the zombie's Start runs
            // before TutorialManager's, which holds it stunned.
            GameObject go = Obj("GameManager", null);
            // The zombie stands at y = 8, between the Zombie trigger at 3 and the barrier at 11,
            // while the crate at y = 7 shares its height with the Loot trigger.
            GameObject zombie = Object.Instantiate(p.enemies[0], new Vector3(3, 8, 0), Quaternion.identity);
            zombie.name = "Zombie";
            // Both health values are set to 1, so the clone starts full at 1 whatever the prefab
            // holds.
            zombie.GetComponent<HealthScript>().healthMax = 1;
            zombie.GetComponent<HealthScript>().healthCurrent = 1;
            // The enemy gets the GameManager object itself, not the GameManager script that is
            // added to it below.
            zombie.GetComponent<EnemyScript>().gameManager = go;
            GameObject player = Object.Instantiate(p.player, new Vector3(3, 0, 0), Quaternion.identity);
            player.name = "Player";
            GameObject camera = Object.Instantiate(p.cameraRig, Vector3.zero, Quaternion.identity);
            camera.GetComponentInChildren<CameraScript>().player = player;

            var manager = Add<GameManager>(go);
            var tutorial = Add<TutorialManager>(go);
            var daylight = Add<Daylight>(go);
            GameObject panel = Prefabs.Text("TutorialPanel", new Vector2(0, 100));
            Button("Next", panel.transform, null).onClick.AddPersistentListener(manager, nameof(GameManager.PauseGame), false);
            GameUI ui = Day.Canvas(out GameObject canvas, panel, p);
            Day.Dialogs(ui, manager);
            GameObject exitPanel = UI("ExitPanel", canvas.transform);
            Label("ExitText", exitPanel.transform, "You made it through the first night. Now pick your survivor.");
            Button("Finish", exitPanel.transform, tutorial.EndTutorial);
            // The exit panel starts hidden; TutorialManager receives it below as exitUI.
            exitPanel.SetActive(false);

            manager.isTutorial = true; manager.tutorialCamera = camera; manager.tutorialCharacter = player;
            manager.ui = ui; manager.canvas = canvas; manager.playerHealth = 10; manager.playerAmmo = 10;
            Day.Lights(daylight, ui);
            tutorial.dayLight = daylight; tutorial.exitUI = exitPanel; tutorial.canvas = canvas; tutorial.zombieInactive = zombie;

            // The course runs up from the player: walls on both sides and at both ends.
            Solid("LeftWall", "Wall", new Vector3(2, 34, 2), new Vector3(0, 12, 0));
            // The side walls are 34 high about y = 12, so they span y = -5 to 29 and reach past
            // both end walls (y = -3 and 29); at x = 0 and 6, each 2 wide, they leave a lane 4
            // wide about x = 3, where everything else is placed.
            Solid("RightWall", "Wall", new Vector3(2, 34, 2), new Vector3(6, 12, 0));
            Solid("BottomWall", "Wall", new Vector3(6, 2, 2), new Vector3(3, -3, 0));
            Solid("TopWall", "Wall", new Vector3(6, 2, 2), new Vector3(3, 29, 0));
            // The barrier fills the lane's width at y = 11, the Barrier trigger's height;
            // TutorialManager keeps it and the arrow, which starts inactive just above it at y =
            // 12.
            tutorial.barrier = Solid("Barrier", "Wall", new Vector3(4, 1, 2), new Vector3(3, 11, 0));
            tutorial.barrierArrow = Inactive(Obj("BarrierArrow", new Vector3(3, 12, 0), null));
            Object.Instantiate(p.crates[0], new Vector3(3, 7, 0), Quaternion.identity);
            // The shelter, tagged Exit, sits at y = 26, past the Exit trigger at 23 and below the
            // top wall.
            Solid("Shelter", "Exit", new Vector3(4, 2, 2), new Vector3(3, 26, 0));
            // Names and heights pair by index, so both arrays must keep the same length, since the
            // loop counts only the names.
            string[] triggers = { "Start", "Zombie", "Loot", "Barrier", "Night", "Compass", "Shelter", "Exit" };
            float[] heights = { 1, 3, 7, 11, 13, 17, 21, 23 };
            for (int i = 0; i < triggers.Length; i++)
            {
                GameObject t = Obj(triggers[i] + "Trigger", new Vector3(3, heights[i], 0), null);
                // Each strip is 4 wide, as wide as the lane, so the player cannot walk past one
                // without entering it.
                Box(t, new Vector3(4, 0.5f, 2), true);
                var trigger = t.AddComponent<TutorialCollider>();
                trigger.tutorial = tutorial;
                // The bare name, such as Loot, goes to the trigger, while its object is called
                // LootTrigger.
                trigger.colliderName = triggers[i];
            }
        }
    }
}
