/*
 * Builds a scrollable grid of the user's owned sleeves and tracks which one is selected. Init
 * takes the starting sleeve id and clones the template for each owned id found in the master
 * sleeve dictionary. For each clone it loads the texture, shows and then unsets its new mark, and
 * wires a click. The click updates the preview texture, the selection frame, the name label and
 * nowSelectSleeveId. Callers read nowSelectSleeveId for the current choice after the grid and
 * scroll view are repositioned.
 */
using UnityEngine;
using Cute;
using Wizard;

public class SleeveSelection : UIBase {
    [SerializeField] private UIGrid _gridSleeves;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] 
    private TweenAlpha _selectFrame;
    [SerializeField] 
    private UITexture _textureSelectSleeve;
    [SerializeField] 
    private GameObject _textureSleevesTemplate;
    [SerializeField] 
    private UILabel _labelSleeveName;

    public int nowSelectSleeveId{
        get;
        private set;
    }

    public void Init(int sleeveId) {
        nowSelectSleeveId = sleeveId;
        setSleeveName(nowSelectSleeveId);
        for(int i = 0; i < Data.Load.data.user_sleeve_list.Count; i++) {
            var id = Data.Load.data.user_sleeve_list[i];
            
            // Owned ids missing from the master dictionary get no grid entry.
            if(!Data.Master.SleeveIdDic.ContainsKey(id)) continue;

            var texCard = NGUITools.AddChild(_gridSleeves.gameObject, _textureSleevesTemplate).GetComponent<SelectSleeveItem>();
            texCard.gameObject.SetActive(true);
            var button = texCard.GetComponent<UIButton>();
            // The clone's GameObject is named after the sleeve id.
            button.name = id.ToString();
            button.onClick.Clear();
            // The lambda captures the id and texCard declared inside this loop pass, so each
            // button selects its own sleeve.
            button.onClick.Add(new EventDelegate(()=> {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

                _textureSelectSleeve.mainTexture = texCard.GetMainTexture();
                nowSelectSleeveId = id;
                setSelected(texCard.transform);
                setSleeveName(id);
            }));

            texCard.SetMainTexture(ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(id.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false) as Texture);

            // UnsetNew is called as soon as the mark is shown.
            if(Data.Master.SleeveIdDic[id].IsNew) {
                texCard.SetActiveNewMark(true);
                Data.Master.SleeveIdDic[id].UnsetNew();
            } else {
                texCard.SetActiveNewMark(false);
            }
            
            // The starting sleeve is marked without a click. If it has no grid entry, the preview
            // texture and frame stay as they were, while the name label still shows that id.
            if(id == nowSelectSleeveId) {
                _textureSelectSleeve.mainTexture = texCard.GetMainTexture();
                setSelected(texCard.transform);
            }
        }
        _gridSleeves.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// The frame is a single shared object. It is moved under the given item with its local
    /// position and scale reset so it overlays that item, then its tween is played in ping-pong
    /// mode.
    /// </summary>
    void setSelected(Transform t) { 
        _selectFrame.transform.parent = t;
        _selectFrame.transform.localPosition = Vector3.zero;
        _selectFrame.transform.localScale = Vector3.one;
        _selectFrame.PlayPingPong(false);
    }


    /// <summary>
    /// Looks the name up in SleeveList by sleeve_id, not in SleeveIdDic, and inserts it into the
    /// Card_0091 text.
    /// </summary>
    private void setSleeveName(int sleeveId) { 
        string sleeveName = Data.Master.SleeveList.Find(s => s.sleeve_id == sleeveId).sleeve_name;
        _labelSleeveName.text = Data.SystemText.Get("Card_0091", new string[]{sleeveName});
    }
}
