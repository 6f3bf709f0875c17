/*
 * Subclass of CardBaseData whose constructors set nothing; Clone returns a new default-constructed
 * instance.
 */
using UnityEngine;

public class PlayerData : CardBaseData 
{
    public PlayerData()
    {
    }

    public PlayerData(Wizard.CardMaster.CardParameter parameter)
    {
    }

    public PlayerData Clone()
    {
        PlayerData newData = new PlayerData();

        return newData;
    }
}
