/// <summary>
/// Fruit kinds by numeric id, with Red and Bomb as special ids 10 and 11.
/// </summary>
public enum FruitType
{
    None = 0,
    Berries = 0,
    BlueBerries = 1,
    Lemon = 2,
    Watermelon = 3,
    Grape = 4,
    HoneyPeach = 5,
    Red = 10,
    Bomb = 11,
}
