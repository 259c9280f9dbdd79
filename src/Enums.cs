namespace LudumDare41
{
    public enum GameState
    {
        /// <summary>
        /// Explicit values keep each state's number fixed if members are reordered.
        /// </summary>
        Running = 0,
        Paused = 1,
        Ending = 2,
        MainMenu = 3,
    }

    public enum TileType
    {
        /// <summary>
        /// 0 is the default of an uninitialized TileType, so unset tiles read as Unknown.
        /// </summary>
        Unknown = 0,
        Grass = 1,
        Dirt = 2,
        Stone = 3,
        Mud = 4,
    }

    /// <summary>
    /// The seed kinds, numbered as Player.SelectedSeed counts them.
    /// </summary>
    public enum InventoryItem
    {
        Corn = 1,
        Wheat = 2,
        Strawberry = 3,
    }
}
