using UnityEngine.UI;

/// <summary>
/// Builds the game panel (GameManager: open a game by its id) inside the Home scene's PanelHome:
/// a button "BtnGamePanel" opens the panel "PanelGame" (inactive until then) with the id field,
/// the open and close buttons, the error text, the loading overlay and the GetJsonGame loader.
/// </summary>
public static class GamePanelScreens
{
    public static void Build(HomeManager home)
    {
        // Under PanelHome, so the panel and its Escape key rest while a part plays.
        var parent = home.PanelHome.transform;
        var panel = Ui.Node("PanelGame", parent, false);
        Ui.Button("BtnGamePanel", parent, panel, "SetActive", true);

        var manager = panel.AddComponent<GameManager>();
        var loader = panel.AddComponent<GetJsonGame>();
        manager.inputIdGame = Ui.Add<InputField>("InputIdGame", panel.transform);
        manager.ErrorIdGame = Ui.Text("ErrorIdGame", panel.transform);
        Ui.Button("BtnOpenGame", panel.transform, manager, "OpenGame");
        Ui.Button("BtnClose", panel.transform, panel, "SetActive", false);
        manager.Loadding = Ui.Image("Loading", panel.transform, false).gameObject;
        loader.Loadding = manager.Loadding;
    }
}
