/*
 * Numbers the eleven boss characters from 0 to 10; the explicit values keep each number fixed even
 * if the entries are reordered.
 */
using UnityEngine;

public class Bosses
{
    public enum BossCharacter
    {
        Bubbler = 0,
        DarkCupid = 1,
        Evillustrator = 2,
        Fragrance = 3,
        LadyWifi = 4,
        Pharaoh = 5,
        StormyWeather = 6,
        Volpina = 7,
        DarkBlade = 8,
        Horrificator = 9,
        Reflekta = 10
    }
}
