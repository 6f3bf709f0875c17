/*
 * Creates map icon sprites for open chapters by cloning a template, and places a cleared or
 * not-cleared effect on a chosen icon. SetupMapIcon destroys any earlier icons and makes one per
 * open chapter, so list indices count open chapters only. The other methods take such an index and
 * check it against the list bounds. StartMapIconEffect keeps the started effect's object, which
 * UpdateMapIconEffectPos moves onto an icon. Term and StopMapIconEffect stop both effect types.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AreaSelectMapIcon
{
    /// <summary>
    /// Only the starting capacity; the list grows when more chapters are open.
    /// </summary>
    public const int MAPICONLIST_CAPACITY_DEFAULT = 8;

    [SerializeField]
    private GameObject MapIconRoot = null;
    [SerializeField]
    private UISprite MapIconOriginal = null;

    private List<UISprite> MapIconList;
    private GameObject MapIconEffect;

    public void Init()
    {
    }

    public void Term()
    {
        MapIconEffect = null;
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
    }

    public void SetupMapIcon(List<AreaSelectUI.ChapterData> chapterDataList)
    {
        if (MapIconList != null)
        {
            for (int i = 0, num = MapIconList.Count; i < num; ++i)
            {
                Object.Destroy(MapIconList[i].gameObject);
            }
        }

        MapIconList = new List<UISprite>(MAPICONLIST_CAPACITY_DEFAULT);

        UISprite obj = null;

        for (int i = 0; i < chapterDataList.Count; i++)
        {
            if (!chapterDataList[i].IsOpen)
            {
                continue;
            }

            // A failed clone is skipped, so it takes no list index.
            obj = Object.Instantiate(MapIconOriginal);
            if (null == obj)
            {
                continue;
            }

            obj.transform.parent = MapIconRoot.transform;
            // Only x and y of MapIconPos are used, so z is zero.
            obj.transform.localPosition = new Vector3(chapterDataList[i].MapIconPos.x, chapterDataList[i].MapIconPos.y);
            obj.transform.localScale = Vector3.one;
            // The name uses the chapter index, while the list index counts open chapters. If
            // chapter 1 is closed, chapters 0 and 2 become mapicon_0 and mapicon_2 at list indices
            // 0 and 1.
            obj.name = "mapicon_" + i;
            obj.gameObject.SetActive(true);

            MapIconList.Add(obj);
        }
        // The template is hidden after cloning; each clone was activated on its own above.
        MapIconOriginal.gameObject.SetActive(false);
    }

    public Vector3 GetMapIconPos(int chapterIndex, bool isLocal)
    {
        if (null == MapIconList) { return Vector3.zero; }
        // Returns Vector3.zero before setup or for an index out of range.
        if (chapterIndex < 0 || chapterIndex >= MapIconList.Count) { return Vector3.zero; }

        return isLocal ? MapIconList[chapterIndex].transform.localPosition : MapIconList[chapterIndex].transform.position;
    }

    public void SetActiveMapIcon(int chapterIndex, bool isActive)
    {
        if (chapterIndex < 0 || chapterIndex >= MapIconList.Count) { return; }
        MapIconList[chapterIndex].gameObject.SetActive(isActive);
    }

    public void StartMapIconEffect(bool isClear, int chapterIndex)
    {
        Effect eff = null;
        if (isClear)
        {
            eff = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
        }
        else
        {
            eff = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
        }
        // The object is stored so later position updates can move it; it is placed on the icon
        // right away.
        MapIconEffect = eff.GetGameObjIns();

        UpdateMapIconEffectPos(chapterIndex);
    }

    public void StopMapIconEffect()
    {
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
    }

    public void UpdateMapIconEffectPos(int chapterIndex)
    {
        if (null == MapIconList) { return; }
        if (chapterIndex < 0 || chapterIndex >= MapIconList.Count) { return; }
        if (null == MapIconEffect) { return; }

        // World positions are copied, so the icon and the effect may sit under different parents.
        Vector3 iconPos = MapIconList[chapterIndex].transform.position;
        MapIconEffect.transform.position = iconPos;
    }
    
}
