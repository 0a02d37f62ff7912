// Enum listing all songs
public enum Songs
{
    LevelList,
    Theme1,
    Theme2,
    Theme3,
    Credits,
}
