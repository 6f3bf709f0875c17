/*
 * Fills one replay row and sends its replay request. Setup copies the opponent's details from a
 * ReplayInfoItem into the labels. It then checks the shared loadedTextures list once per frame
 * until the emblem path, and the country path if there is one, appear. Only then does it fetch and
 * assign the textures. A click runs the OnClickReplayButton callback and sends a ReplayDetailTask.
 * When the task returns, the row's win and two-pick flags go into Data.ReplayBattleInfo and a new
 * ReplayController is placed on GameMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Wizard.Data;
using Wizard.Replay;

namespace Wizard
{
public class ReplayDialogContent : MonoBehaviour
{
    [SerializeField] private UITexture _emblemTexture;
    [SerializeField] private UITexture _countoryTexture;
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _descriptionLabel;
    [SerializeField] private UILabel _classNameLabel;
    [SerializeField] private UISprite _classIconSprite;
    [SerializeField] private UILabel _winLabel;
    [SerializeField] private UILabel _loseLabel;

    public Action OnClickReplayButton;

    /// <summary>
    /// Copied in Setup so the click handler and its network callback can use them after the row
    /// closes. _battle_id also tells a running Setup that the row has been given another item.
    /// </summary>
    long _battle_id;
    bool _is_win;
    bool _is_two_pick;

    public void ReplayButtonClicked()
    {
        OnClickReplayButton.Call();
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);

        var task = new ReplayDetailTask();
        task.SetParameter(PlayerStaticData.UserViewerID, _battle_id);

        // The dialog (and this row) closes at once, so the request runs on UIManager.
        UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect( task,
            delegate(NetworkTask.ResultCode r) {
            // These are the values captured by the last Setup call on this row.
            Data.ReplayBattleInfo.is_win = _is_win;
            Data.ReplayBattleInfo.is_two_pick = _is_two_pick;
            GameMgr.GetIns()._ReplayControl = new ReplayController();
            },
            null, null, true, false, true ));
    }

    /// <summary>
    /// loadedTextures is filled elsewhere; this coroutine only reads it and waits for the paths to
    /// appear.
    /// </summary>
    public IEnumerator Setup(ReplayInfoItem item, List<string> loadedTextures)
    {
        _battle_id = item.battle_id;
        _is_win = item.is_win;
        _is_two_pick = Matching.IsMatchingTypeTwoPick(item.battle_type);

        _classNameLabel.text = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(item.opponent_class_id);
        ClassCharaPrm.SetClassLabelSetting(_classNameLabel, (CardBasePrm.ClanType)item.opponent_class_id);
        _classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)item.opponent_class_id);

        _nameLabel.text = item.opponent_name;

        string descBattleType = GameMgr.GetIns().GetDataMgrIns().GetBattleNameFromMatchType(item.battle_type);
        string descClass = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(item.class_id);
        string descDate = ConvertTime.ToLocal(item.battle_start_time, ConvertTime.FORMAT.TIME_DATE_SHORT);
        _descriptionLabel.text = Data.SystemText.Get("Dia_Replay_002", new string[] { descBattleType, descClass, descDate });

        if(item.is_win)
        {
            _winLabel.gameObject.SetActive(true);
            _loseLabel.gameObject.SetActive(false);
        }
        else
        {
            _winLabel.gameObject.SetActive(false);
            _loseLabel.gameObject.SetActive(true);
        }

        // Cleared so a reused row does not show the previous opponent's images while it waits.
        _emblemTexture.mainTexture = null;
        _countoryTexture.mainTexture = null;

        while(true)
        {
            // If Setup was called again with a different item, _battle_id has changed and this
            // older coroutine stops, so only the latest item assigns textures.
            if(item.battle_id != _battle_id) { yield break; }
            // The false flag gives the form that is checked against loadedTextures; the true form
            // below is the one passed to LoadObject.
            var emblemPath = Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_emblem_id, ResourcesManager.AssetLoadPathType.Emblem_S, false);
            var countryPath = Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_country_code, ResourcesManager.AssetLoadPathType.Country_S, false);
            if(!loadedTextures.Contains(emblemPath)) { yield return null; continue; }
            // An empty country code means there is no country image, so only the emblem is waited
            // for.
            if(!string.IsNullOrEmpty(item.opponent_country_code) && !loadedTextures.Contains(countryPath)) { yield return null; continue; }
            break;
        }

        var emblemFetchPath = Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_emblem_id, ResourcesManager.AssetLoadPathType.Emblem_S, true);
        _emblemTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(emblemFetchPath, true);

        // With no country code the country texture stays null from the reset above.
        if(!string.IsNullOrEmpty(item.opponent_country_code))
        {
            var countryFetchPath = Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_country_code, ResourcesManager.AssetLoadPathType.Country_S, true);
            _countoryTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(countryFetchPath, true);
        }
    }
}
}
