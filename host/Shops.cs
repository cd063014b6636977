// Scenes 2, 4 and 5, the character, loot and upgrade screens: one composition, since
// SelectionScreenManager picks the shop from RunManager.currentScreen.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    static class Shops
    {
        /// <summary>
        /// Composes one screen for scenes 2, 4 and 5. The components on SelectionManager, the menu
        /// camera and the SelectionUI canvas are linked only through the fields set here.
        /// </summary>
        public static void Compose()
        {
            Prefabs p = Prefabs.Get();
            GameObject go = Obj("SelectionManager", null);
            var manager = Add<SelectionScreenManager>(go);
            var scene = Add<SelectionScreenScene>(go);
            var touch = Add<SelectionTouchControls>(go);

            // The camera starts at z -4, and camOffsetZ is 4.
            GameObject cam = Obj("MenuCamera", new Vector3(0, 1, -4), null, typeof(Camera));
            cam.AddComponent<MenuCamera>();
            cam.AddComponent<OrientationScaler>().cam = cam.GetComponent<Camera>();
            scene.cam = cam;
            scene.camOffsetZ = 4;

            GameObject canvas = UI("Canvas", null);
            Transform c = canvas.transform;
            // This FloatingTextController gets only the number prefab.
            canvas.AddComponent<FloatingTextController>().numberPrefab = p.number;
            Sound(canvas, new[] { "ui" }, "upgrade");
            var ui = canvas.AddComponent<SelectionUI>();
            ui.manager = manager; ui.scene = scene; ui.animationTime = 0.2f;
            ui.moneyAmount = Label("Money", c, "", new Vector2(-150, 300));
            ui.healthAmount = Label("Health", c, "", new Vector2(150, 300));
            ui.ammoAmount = Label("Ammo", c, "", new Vector2(0, 300));
            ui.itemName = Label("ItemName", c, "", new Vector2(0, -150));
            ui.itemDescription = Label("ItemDescription", c, "", new Vector2(0, -180));
            ui.itemCostUse = Label("CostUse", c, "", new Vector2(0, -210));
            ui.charSelection = UI("CharacterPanel", c);
            ui.itemCostUnlock = Label("CostUnlock", ui.charSelection.transform, "", new Vector2(0, -240));
            ui.currentLevel = Label("Level", ui.charSelection.transform, "", new Vector2(0, -270));
            // Unlock sits in the character panel, while CheckOut goes only into the loot and
            // upgrade panels.
            ui.unlockBtn = Button("Unlock", ui.charSelection.transform, manager.UnlockCharacter);
            ui.upgradeSelection = UI("UpgradePanel", c);
            // The upgrade level is a Slider, so Session.Show lists it with its value.
            ui.upgradeLevel = UI("UpgradeLevel", ui.upgradeSelection.transform).AddComponent<Slider>();
            ui.lootSelection = UI("LootPanel", c);
            ui.gameUI = UI("GameUI", c);
            ui.selectBtn = Button("Select", c, ui.MakeSelection);
            Button("Left", c, ui.SelectionToLeft);
            Button("Right", c, ui.SelectionToRight);
            foreach (GameObject panel in new[] { ui.lootSelection, ui.upgradeSelection }) Button("CheckOut", panel.transform, manager.CheckOut);

            // manager and ui refer to each other, and touch reaches the screen only through ui.
            manager.sceneManager = scene; manager.ui = ui; manager.canvas = canvas;
            touch.ui = ui;
        }
    }
}
