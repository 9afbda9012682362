/// <summary>Ship weapons; the order is the weapon number, the names build clip names.</summary>
public enum GunType
{
    Gatlings = 0,
    Rockets = 1,
    Special = 2
}
