/*
 * Holds the history list, allocated empty at construction so a new instance never exposes null.
 */
using System.Collections.Generic;

/// <summary>
/// 一緒に戦ったことのあるプレイヤー
/// </summary>
public class PlayedTogetherInfoDetail
{
    public List<PlayedTogetherHistory> historyList = new List<PlayedTogetherHistory>();
}
