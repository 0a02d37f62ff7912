// Enum containing all the sfx
public enum Effects {
    SelectionItemMenu,
    SelectionBack,
    SelectionHelpItem,
    StartGame,
    WinGame,
    LostGame,
    AddCoin,
    SelectionCube
}
