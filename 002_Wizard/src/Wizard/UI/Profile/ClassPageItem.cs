/*
 * Runs one class page of the profile screen: the class character image, class info and level, and
 * a skin picker for that character. Create must run before Init, because Init fills the
 * SkinSelection clone that Create makes. Choosing a different skin in the dialog sends a
 * LeaderSkinUpdateTask. On success the main and sub textures swap, the old image fades out and its
 * assets are unloaded after the fade, and the new profile image and voice load and fade in.
 * _isChangingSkin tells the dialog's close handler whether the network callbacks will restore the
 * picker instead of it.
 */
using System.Collections.Generic;
using System;

using UnityEngine;


using Cute;

using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
    // Inside the namespace, so SystemText and Master name Data's members, not Wizard's types.
    using static Wizard.Data;

    public class ClassPageItem : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private UIPanel _panel;

        [SerializeField]
        public TweenAlpha _tweenAlpha;

        [SerializeField]
        private UITexture _tex_chara1;

        [SerializeField]
        private UITexture _tex_chara2;

        [SerializeField]
        private ClassInfoParts _classInfo;

        [SerializeField]
        private UITexture _tex_classLevelBase;

        [SerializeField]
        private UILabel _label_classLevel;

        [SerializeField]
        private ImageSelection _partsSkinSelection;

        /// <summary>
        /// Owning screen; it runs the alpha tweens and keeps the shared list of loaded assets that
        /// this page adds to and removes from.
        /// </summary>
        private ProfileUI _mainScript;

        private int _classId;

        private ClassCharacterMasterData _charaPrm;

        /// <summary>
        /// True only while a skin update request is in flight, from the confirm handler until
        /// OnSuccess_ChangeSkin or OnError_ChangeSkin runs.
        /// </summary>
        private bool _isChangingSkin;

        /// <summary>
        /// Voice cue sheet loaded for the skin set by the last successful change, kept so the next
        /// change can unload it; null before any change.
        /// </summary>
        private string _loadedVoicePath;

        /// <summary>
        /// The visible character texture; after each successful change it trades places with
        /// _charaTextureSub.
        /// </summary>
        private CharaTexture _charaTextureMain;

        private CharaTexture _charaTextureSub;

        /// <summary>
        /// Holds the runtime clone made in Create, not the serialized template _partsSkinSelection.
        /// </summary>
        public ImageSelection SkinSelection { get; set; }

        public void Create(ProfileUI mainScript, int classId)
        {
            this._mainScript = mainScript;
            this._classId = classId;

            this._charaTextureMain = new CharaTexture(this._tex_chara1, this._tex_chara1.depth);
            this._charaTextureSub = new CharaTexture(this._tex_chara2, this._tex_chara2.depth);

            this.SkinSelection =
                NGUITools
                .AddChild(base.gameObject, this._partsSkinSelection.gameObject)
                .GetComponent<ImageSelection>();
            this.SkinSelection.Create(0);
            // Kept inactive on the page; the dialog in OnClickChangeSkinBtn receives this same
            // instance.
            this.SkinSelection.gameObject.SetActive(false);
        }

        public void Init()
        {
            // 対象のクラス情報取得
            this._charaPrm = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(this._classId, true);

            ResourcesManager resMgr = Toolbox.ResourcesManager;

            for (int i = 0; i < Master.ClassCharacterList.Count; ++i)
            {
                ClassCharacterMasterData info = Master.ClassCharacterList[i];

                // Only usable, acquired skins of this page's class become items, each keyed by its
                // skin_id as a string, so SelectItemWithKey can later find the current skin by id.
                if (!info.is_usable
                    || info.class_id != this._classId)
                {
                    continue;
                }

                if (!info.IsAcquired)
                {
                    continue;
                }

                string key = info.skin_id.ToString();
                ResourcesManager.AssetLoadPathType pathType = ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail;

                this.SkinSelection
                    .AddItem(
                        key,
                        null,
                        true,
                        () =>
                        {
                            // Read through a callback, so the new mark follows the master data's
                            // current state rather than its state when the item was added.
                            return info.IsNew;
                        },
                        resMgr.GetAssetTypePath(key, pathType, false),
                        resMgr.GetAssetTypePath(key, pathType, true),
                        false,
                        info.chara_name,
                        null,
                        () =>
                        {
                            // Callback that clears the master entry's new flag, so the mark does
                            // not come back the next time Init runs.
                            info.UnsetNew();
                        }
                    );
            }

            // カレントスキン表示
            int selectPage = this.SkinSelection.SelectItemWithKey(this._charaPrm.skin_id.ToString());
            // Opens the picker on the page holding the current skin rather than on the first page.
            this.SkinSelection.SetDisplayPage(selectPage);

            // 表示中データ読み込み
            this.SkinSelection.LoadDisplayPage();
        }

        public void Display()
        {
            // Fades the main texture in and the sub texture out, so only one character image
            // shows.
            this._mainScript
                .StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), true, false);
            this._mainScript
                .StartTweenAlpha(this._charaTextureSub.Texture.gameObject.GetComponent<TweenAlpha>(), false, false);
        }

        public void SetPanelDepth(int depth)
        {
            this._panel.depth = depth;
        }

        public void SetCharaTexture(Texture texture)
        {
            // Always writes to the main texture, which after a swap is the UITexture that was the
            // sub one.
            this._charaTextureMain.Texture.mainTexture = texture;
        }

        public void SetClassInfo(ClassCharacterMasterData charaPrm)
        {
            this._classInfo.InitByCharaPrm(charaPrm);
        }

        public void SetClassLevelBaseTexture(Texture texture)
        {
            this._tex_classLevelBase.mainTexture = texture;
        }

        public void SetClassLevelLabel(string text)
        {
            this._label_classLevel.text = text;
        }

        public void OnClickChangeSkinBtn(GameObject g)
        {
            GameMgr
                .GetIns()
                .GetSoundMgrIns()
                .PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Cleared on every open, so a true value left from an earlier dialog cannot stop the
            // cancel path from restoring the picker.
            this._isChangingSkin = false;

            // スキン選択画面を開く
            DialogBase dialog = DialogBase.CreateImageSelectionDialog(
                this.SkinSelection,
                "Profile_0029",
                DialogBase.Size.L
            );

            dialog.onPushButton1 += () =>
            {
                string selectedKey = this.SkinSelection.GetSelectedItemKey();
                // An empty key gives 0, but the check below still sends nothing in that case.
                int skinId = string.IsNullOrEmpty(selectedKey) ? 0 : int.Parse(selectedKey);

                // スキン差分変更
                if (!string.IsNullOrEmpty(selectedKey)
                    && this._charaPrm.skin_id != skinId)
                {
                    LeaderSkinUpdateTask task = new LeaderSkinUpdateTask();
                    task.SetParameter(this._classId, skinId);
                    base
                        .StartCoroutine(
                            Toolbox.NetworkManager
                            .Connect(
                                task,
                                OnSuccess_ChangeSkin,
                                null,
                                OnError_ChangeSkin,
                                true,
                                false,
                                true
                            )
                        );

                    // Set after the request starts, so the close handler leaves restoring the
                    // picker to the network callbacks.
                    this._isChangingSkin = true;
                }
            };

            // キャンセルされたら元の表示に戻す
            dialog.OnClose += () =>
            {
                // When nothing was sent (cancel, or the same skin was picked), the picker returns
                // to the stored skin here.
                if (!this._isChangingSkin)
                {
                    this.OnCloseSkinSelection();
                }
            };
        }

        /// <summary>
        /// Selects the skin in _charaPrm, so after a successful change this is the new skin and
        /// after cancel or error it is the unchanged one. It then unloads all other pages and
        /// reloads the page shown.
        /// </summary>
        private void OnCloseSkinSelection()
        {
            int selectPage = this.SkinSelection.SelectItemWithKey(this._charaPrm.skin_id.ToString());
            this.SkinSelection.SetDisplayPage(selectPage);
            this.SkinSelection.UnloadAllPageExceptDisplayPage();
            this.SkinSelection.LoadDisplayPage();
        }

        private void OnSuccess_ChangeSkin(NetworkTask.ResultCode code)
        {
            this._isChangingSkin = false;

            // Loading indicator shown until the new assets finish loading; the load callback
            // closes it.
            UIManager.GetInstance().createInSceneCenterLoading(false, true, true);

            // Fades the current main image out and keeps the tween length, so unloading waits
            // until the image is gone.
            float outAnimTime =
                this._mainScript
                    .StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), false, true);

            ResourcesManager resMgr = Toolbox.ResourcesManager;

            // アンロード対象のアセット
            string unloadVoicePath = this._loadedVoicePath;
            // The old path stays in unloadVoicePath, and the new voice is set further down.
            this._loadedVoicePath = null;  // 重複なしにリセットする

            // Captured before _charaPrm is refreshed, so the delayed unload can compare old and
            // new skins.
            int prevSkinId = this._charaPrm.skin_id;

            // アンロードリクエスト：存在したら変更分、ボイス
            Action unloadAction =
                () =>
                {
                    List<string> unloadList = new List<string>();

                    // Runs after the refresh, so it compares against the new skin id. For example,
                    // a change from skin 5 to 7 unloads skin 5's profile texture, while an
                    // unchanged id unloads nothing.
                    if (prevSkinId != this._charaPrm.skin_id)
                    {
                        unloadList
                            .Add(
                                resMgr.GetAssetTypePath(
                                    ClassPage.GetCharaTexName(prevSkinId),
                                    ResourcesManager.AssetLoadPathType.ClassCharaProfile,
                                    false
                                )
                            );
                    }

                    // Skips the voice when it matches the newly loaded one, so an asset that is
                    // still in use is not unloaded.
                    if (unloadVoicePath != null
                        && unloadVoicePath != this._loadedVoicePath)
                    {
                        unloadList.Add(unloadVoicePath);
                    }

                    if (unloadList.Count > 0)
                    {
                        // Removed both from the resources manager and from the owner's load list,
                        // undoing the AddToLoadList of the change that loaded them.
                        resMgr.RemoveAssetGroup(unloadList);
                        this._mainScript.RemoveFromLoadList(unloadList);
                    }
                };

            // キャラクターイメージが消えた後にアンロード開始
            UIManager
                .GetInstance()
                .StartCoroutine(
                    Timer.DelayMethod(outAnimTime, unloadAction)
                );

            // 差分適用できたらローカルのスキンIDを書き換え
            this._charaPrm = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId(this._classId, true);

            // メインとサブのテクスチャを入れ替え
            UITexture tmpTexture = this._charaTextureMain.Texture;
            // Swap so the new image goes onto the texture that is not fading out; the old one, now
            // sub, finishes its fade.
            this._charaTextureMain.Texture = this._charaTextureSub.Texture;
            this._charaTextureSub.Texture = tmpTexture;

            int skinId = this._charaPrm.skin_id;
            string charaTex = ClassPage.GetCharaTexName(skinId);
            // Saved in _loadedVoicePath so the next change can unload it.
            this._loadedVoicePath = Voice.GetEmotionCueSheet(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId);

            // プロフィール画を先に読み込む
            List<string> loadList = new List<string>();
            loadList.Add(resMgr.GetAssetTypePath(charaTex, ResourcesManager.AssetLoadPathType.ClassCharaProfile, false));
            loadList.Add(this._loadedVoicePath);

            // ロード開始
            resMgr
                .StartCoroutine_LoadAssetGroupAsync(
                    loadList,
                    () =>
                    {
                        UIManager.GetInstance().closeInSceneCenterLoading(true);

                        // Class info and image are updated only after loading finishes, so the
                        // page does not show new info with the old picture.
                        this.SetClassInfo(this._charaPrm);

                        Texture texture = resMgr
                            .LoadObject(
                                resMgr.GetAssetTypePath(
                                    charaTex,
                                    ResourcesManager.AssetLoadPathType.ClassCharaProfile,
                                    true
                                ),
                                true,
                                false
                            ) as Texture;
                        this.SetCharaTexture(texture);

                        // Fades in the new main texture, which is the former sub.
                        this._mainScript
                            .StartTweenAlpha(
                                this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(),
                                true,
                                true
                            );

                        // 読み込み完了後ボイス再生開始
                        GameMgr.GetIns().GetSoundMgrIns().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId, null);
                    },
                    true
                );

            // Registers the new texture and voice with the owner; the next change's delayed unload
            // removes them again.
            this._mainScript.AddToLoadList(loadList);

            // Runs right away, selecting the new skin while the assets are still loading.
            this.OnCloseSkinSelection();
        }

        private void OnError_ChangeSkin(int code)
        {
            // On failure _charaPrm is unchanged, so the picker goes back to the skin in use.
            this._isChangingSkin = false;
            this.OnCloseSkinSelection();
        }

        /// <summary>
        /// Pairs a UITexture with the depth it had at creation; Texture can be set so that main and
        /// sub can swap.
        /// </summary>
        private class CharaTexture
        {
            public CharaTexture(UITexture texture, int depth)
            {
                this.Texture = texture;
                this.Depth = depth;
            }

            public UITexture Texture { get; set; }

            public int Depth { get; private set; }
        }
    }
}
