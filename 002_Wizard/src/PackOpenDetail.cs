/*
 * Pairs a list of CardPack entries with a list of Reward entries; neither list is created here, so
 * both start null.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

public class PackOpenDetail
{
    public List<CardPack> pack_list;

    public List<Reward> reward_list { get; set; }
}
