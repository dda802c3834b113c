/*
 * Holds a fixed table of twelve gun unlock requirements. The table is built on the first call to
 * GetGunRequirement and reused afterwards. Each entry pairs an unlock kind with its amount, stored
 * as text.
 */
using UnityEngine;

public class GunRequirement
{
    public enum eUnlockType
    {
        GOLD,
        ADS,
        IAP
    }

    public eUnlockType UnlockType;
    public string UnlockRequirement;

    /// <summary>
    /// Lazily filled cache shared by all callers. It stays null until the first lookup.
    /// </summary>
    private static GunRequirement[] sRequirement = null;
    public static GunRequirement GetGunRequirement(int id)
    {
        if (sRequirement == null)
        {
            // Table size. Ids 0 to 11 are valid, and any other id makes the array index throw.
            int max = 12;
            
            sRequirement = new GunRequirement[max];
            for (int i = 0; i < max; ++i)
            {
                sRequirement[i] = new GunRequirement();
            }
            
            // Requirement strings hold numbers as text. Entry 1 asks for ADS with "5", and every
            // other entry asks for GOLD. The amounts do not rise with the id: entry 5 asks 25000
            // while entry 6 asks 18000.
            sRequirement[0].UnlockType = eUnlockType.GOLD;
            sRequirement[0].UnlockRequirement = "0";
            
            sRequirement[1].UnlockType = eUnlockType.ADS;
            sRequirement[1].UnlockRequirement = "5";

            sRequirement[2].UnlockType = eUnlockType.GOLD;
            sRequirement[2].UnlockRequirement = "1000";
            
            sRequirement[3].UnlockType = eUnlockType.GOLD;
            sRequirement[3].UnlockRequirement = "20000";
            
            sRequirement[4].UnlockType = eUnlockType.GOLD;
            sRequirement[4].UnlockRequirement = "22000";

            sRequirement[5].UnlockType = eUnlockType.GOLD;
            sRequirement[5].UnlockRequirement = "25000";

            sRequirement[6].UnlockType = eUnlockType.GOLD;
            sRequirement[6].UnlockRequirement = "18000";

            sRequirement[7].UnlockType = eUnlockType.GOLD;
            sRequirement[7].UnlockRequirement = "9000";

            sRequirement[8].UnlockType = eUnlockType.GOLD;
            sRequirement[8].UnlockRequirement = "11000";

            sRequirement[9].UnlockType = eUnlockType.GOLD;
            sRequirement[9].UnlockRequirement = "10000";

            sRequirement[10].UnlockType = eUnlockType.GOLD;
            sRequirement[10].UnlockRequirement = "12000";

            sRequirement[11].UnlockType = eUnlockType.GOLD;
            sRequirement[11].UnlockRequirement = "15000";
        }

        // Returns the shared instance itself, so a caller that changes its fields changes them for
        // every later lookup.
        return sRequirement[id];        
    }
}
