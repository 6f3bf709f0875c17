/*
 * Loads the game's master data into the public lists and dictionaries of one Master instance:
 * cards, class characters, cosmetics, ranks, items, tutorials, AI tables and localized text.
 * Refresh collects asset names in Paths and has Cute.Toolbox.ResourcesManager fetch them as a
 * group. Its callback reads the two AI file-list CSVs and fetches the deck and emote files they
 * name, and only then calls LoadCardData. LoadCardData parses each fetched asset through the
 * StartLoad* methods, in an order where later loaders read what earlier ones produced. It then
 * fetches one emotion CSV per class character and sets isMasterDataLoaded once those are parsed
 * and every fetched group has been released.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;


namespace Wizard
{
    /// <summary>
	/// マスターデータ
	/// </summary>
	public class Master 
	{
        #region プロパティ

        //ui_download用追加ファイル
        /// <summary>
        /// ui_download用追加ファイルリスト
        /// </summary>
        public List<FileInfo> UiDownloadAdditionFileList { get; set; }
        
		/// <summary>
		/// カードマスター
		/// </summary>
		public List<Card> CardList { get; set; }

        /// <summary>
        /// プレイアブルキャラカードマスター
        /// </summary>
        public List<ClassCharacterMasterData> ClassCharacterList { get; private set; }


        /// <summary>
        /// スリーブマスター
        /// </summary>
        public List<Sleeve> SleeveList { get; set; }

        /// <summary>
        /// スリーブID→マスターデータのディクショナリ
        /// </summary>
        public Dictionary<int, Sleeve> SleeveIdDic { get; set; }

        /// <summary>
        /// スリーブシリーズマスター
        /// </summary>
        public Dictionary<int, SleeveSeries> SleeveSeriesIdDic { get; set; }
        
        /// <summary>
        /// スキンシリーズID→マスターデータ
        /// </summary>
        public Dictionary<int, LeaderSkinSeries> LeaderSkinSeriesIdDic { get; set; }

		/// <summary>
		/// Build Deckマスター
		/// </summary>
        public Dictionary<int, BuildDeckSeries> BuildDeckSeriesIdDic { get; set; }
        
        /// <summary>
		/// Build Deckカードマスター
		/// </summary>
        public Dictionary<int, List<BuildDeckCard>> BuildDeckCardListDic { get; set; }


        /// <summary>
        /// ランク定義マスターデータ
        /// </summary>
        public List<Rank> RankList { get; set; }

        /// <summary>
        /// 称号マスター
        /// </summary>
        public EmblemMgr EmblemMgr { get; private set; }

        /// <summary>
        /// 階級マスター
        /// </summary>
        public DegreeMgr DegreeMgr { get; private set; }

        /// <summary>
        /// 国旗マスター
        /// </summary>
        public List<Country> CountryList { get; set; }

        /// <summary>
        /// エモート定義マスターデータ
        /// </summary>
        public List<Emote> EmoteList { get; set; }

        /// <summary>
        /// アイテムマスター
        /// </summary>
        public List<Item> ItemList { get; set; }

        /// <summary>
        /// チュートリアルマスター
        /// </summary>
        public Dictionary<int, List<TutorialData>> TutorialDictionary { get; set; }
        /// <summary>
        /// チュートリアルマスター
        /// </summary>
        public List<TutorialAreaSelect> TutorialAreaSelectList { get; set; }
        
        /// <summary>
        /// AIマスターデータ（危険度、アドバンテージ系）
        /// </summary>
        public List<AICardDataAsset> AICommonDataList { get; set; }

        /// <summary>
        /// 敵味方問わずに使えるAIマスターデータ
        /// </summary>
        public List<AICardDataAsset> AIAllyCommonDataList { get; set; }
        
        /// <summary>
        /// AI_Script
        /// </summary>
        public Dictionary<string, List<AICardDataAsset>> AIDeckDic { get; set; }

        /// <summary>
        /// AIマスターデータ
        /// </summary>
        public List<AIPolicyDataAsset> AIStyleCommonDataList { get; set; }

        /// <summary>
        /// AI作戦方針モードでのAIアクション
        /// </summary>
        public Dictionary<string, List<AIPolicyDataAsset>> AIStyleDic { get; set; }


        /// <summary>
        /// AI_Emote
        /// </summary>
        public Dictionary<string, List<AIEmoteDataAsset>> AIEmoteDic { get; set; }

        /// <summary>
        /// エモーションデータ
        /// </summary>
        public Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, Emotion>> _emotionDic { get; set; }
        
        /// <summary>
        /// AIの退場ダメージマスターデータ
        /// </summary>
        public List<AIExecuteDamageDataAsset> AIExecuteLineList { get; set; }

        //ai_deck_filelist
        public AIDeckFileNameList AIDeckFileNameList { get; set; }

        //ai_emote_filelist
        public AIEmoteFileNameList AIEmoteFileNameList { get; set; }

        /// <summary>
		/// チュートリアルテキスト辞書
		/// </summary>
        public IDictionary<string, string> TutorialDic { get; set; }

        /// <summary>
        /// 戦闘キーワードテキスト辞書
        /// </summary>
        public IDictionary<string, string> BattleKeyWordDic { get; set; }

        /// <summary>
        /// お喋りワードテキスト辞書
        /// </summary>
        public IDictionary<string, string> EmoteWordDic { get; set; }

        /// <summary>
		/// カード名テキスト辞書
		/// </summary>
        public IDictionary<string, string> CardNameDic { get; set; }

        /// <summary>
		/// 種族名テキスト辞書
		/// </summary>
        public IDictionary<string, string> TribeNameDic { get; set; }

        /// <summary>
		/// カード説明テキスト辞書
		/// </summary>
        public IDictionary<string, string> SkillDescDic { get; set; }

        /// <summary>
		/// カードフレーバーテキスト辞書
		/// </summary>
        public IDictionary<string, string> FlavourTextDic { get; set; }

        /// <summary>
		/// バフテキスト辞書
		/// </summary>
        public IDictionary<string, string> BuffTextDic { get; set; }

        /// <summary>
        /// アイテムテキスト辞書
        /// </summary>
        public IDictionary<string, string> ItemTextDic { get; set; }

        /// <summary>
        /// アリーナテキスト辞書
        /// </summary>
        public IDictionary<string, string> ArenaTextDic { get; set; }


        /// <summary>
		/// スリーブテキスト辞書
		/// </summary>
        public IDictionary<string, string> SleeveTextDic { get; set; }

        /// <summary>
		/// スリーブシリーズテキスト辞書
		/// </summary>
        public IDictionary<string, string> SleeveSeriesTextDic { get; set; }
        
        /// <summary>
		/// スリーブ商品テキスト辞書
		/// </summary>
        public IDictionary<string, string> SleeveProductTextDic { get; set; }

        /// <summary>
        /// スキン商品テキスト辞書
        /// </summary>
        public IDictionary<string, string> LeaderSkinProductTextDic { get; private set; }
        /// <summary>
        /// スキンシリーズテキスト辞書
        /// </summary>
        public IDictionary<string, string> LeaderSkinSeriesTextDic { get; private set; }
        /// <summary>
        /// ビルドデッキ商品テキスト辞書
        /// </summary>
        public IDictionary<string, string> BuildDeckProductTextDic { get; private set; }
        
        /// <summary>
        /// ビルドデッキシリーズテキスト辞書
        /// </summary>
        public IDictionary<string, string> BuildDeckSeriesTextDic { get; private set; }

		/// <summary>
		/// クラスキャラテキスト辞書
		/// </summary>
        public IDictionary<string, string> ClassCharaTextDic { get; set; }

        /// <summary>
        /// 称号テキスト辞書
        /// </summary>
        public IDictionary<string, string> EmblemTextDic { get; set; }

        /// <summary>
        /// 階級テキスト辞書
        /// </summary>
        public IDictionary<string, string> DegreeTextDic { get; set; }

        /// <summary>
        /// クラスマッチレーティング開催シーズンテキスト辞書
        /// </summary>
        public IDictionary<int, string> MasterRankingSeasonTextDic { get; set; }
        
        /// <summary>
		/// カードセット名テキスト辞書
		/// </summary>
        public CardSetNameMgr CardSetNameMgr { get; private set; } 

		/// <summary>
		/// カード音声テキスト辞書
		/// </summary>
        public IDictionary<string, string> CardVoiceTextDic { get; private set; }

        /// <summary>
        /// 旧修練場テキスト辞書
        /// </summary>
        public IDictionary<string, string> PracticeTextDic { get; private set; }

        /// <summary>
        /// Stays false until the last coroutine callback in LoadCardData finishes. Refresh only
        /// starts the loading and returns long before that, so other code has to poll this flag
        /// instead of assuming the data is ready once Refresh has returned.
        /// </summary>
        public bool isMasterDataLoaded;
        #endregion

        #region 定数
        /// <summary>
        /// Bare asset name, used only to queue the deck file list for download in Refresh. The
        /// callback reads the same asset under the folder-qualified name "ai/ai_deck_filelist",
        /// with the last GetAssetTypePath argument set to true.
        /// </summary>
        private const string AI_DECK_FILELIST_NAME = "ai_deck_filelist";
        /// <summary>
        /// Bare name of the emote file-list asset, queued in the first download group. Like the
        /// deck list, it is read afterwards under the folder-qualified "ai/ai_emote_filelist" name.
        /// </summary>
        private const string AI_EMOTE_FILELIST_NAME = "ai_emote_filelist";
        #endregion

        #region privateメンバ変数
        /// <summary>
        /// Collects every asset name queued for download, including the deck and emote files
        /// appended inside Refresh's callback. LoadCardData passes this whole list to
        /// RemoveAssetGroup after the emotion CSVs are parsed, so any name added here is released
        /// at the end of loading. The list is never cleared in this class.
        /// </summary>
        List<string> Paths = new List<string>();

        #endregion
        
        #region publicメソッド
        /// <summary>
		/// コンストラクタ
		/// </summary>
		public Master()
        {
            // Only this list is created up front. Every other collection stays null until its
            // loader runs, so code that reads them before isMasterDataLoaded turns true can see
            // null.
            UiDownloadAdditionFileList = new List<FileInfo>();
        }

        /// <summary>
        /// Starts loading and returns at once. Phase one queues bare asset names (last
        /// GetAssetTypePath argument false) for download. Its callback reads the AI file lists and
        /// queues the deck and emote files they name. That second group's callback runs
        /// LoadCardData, which opens each asset by its folder-qualified name (last argument true).
        /// Every name queued here needs a matching parse call in LoadCardData, and the reverse,
        /// because each parser loads an already fetched asset.
        /// </summary>
        public void Refresh()
        {
            // Tutorial text is queued first, and LoadCardData also parses it first, because
            // StartLoadTutorial replaces the text IDs in tutorial rows with lookups into
            // TutorialDic.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorialtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            // The tutorial and area-select masters are fetched only when tutorial_step differs
            // from 100 or IsLoadTutorialData returns true. LoadCardData tests exactly the same
            // condition before parsing them. The two tests must stay identical, or the parser
            // would ask for an asset that was never fetched.
            if (Data.Load.data.user_tutorial.tutorial_step != 100
                || Cute.Toolbox.ResourcesManager.IsLoadTutorialData())
            {
                // When this branch is taken, the normal tutorial master is added to the download
                // group. Its rows are later merged into the same TutorialDictionary as the story
                // tutorial rows.
                Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorial_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
                // The area-select master is only fetched together with the tutorial master. When
                // the branch is skipped, TutorialAreaSelectList is never created and stays null.
                Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorial_areaselect_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            }

            // The story tutorial master is fetched whatever the tutorial condition says.
            // StartLoadTutorial parses it unconditionally, so TutorialDictionary always exists
            // after loading.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("story_tutorial_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            // Queues the localized text masters. In LoadCardData each one is parsed by a
            // StartLoad*Text method into its own string dictionary, which LoadLocalizeJsonAndParse
            // fills for the current region.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cardnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Tribe name text. Parsed into TribeNameDic with the default untrimmed keys.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tribenametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Skill description text. Parsed into SkillDescDic.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("skilldesctextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("flavourtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("bufftextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Sleeve name and series texts. Each gets its own dictionary, separate from the sleeve
            // product text queued below.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleevenametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeveseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Build deck product and series texts. Their dictionaries have private setters, so
            // only the loaders in this class replace them.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("builddeckproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("builddeckseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeveproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Leader skin product and series texts. Like the build deck texts, they are exposed
            // read-only outside the class.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("leaderskinproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("leaderskinseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("classcharanametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // The emblem, degree, season and card set name texts are the four that LoadCardData
            // parses with isTrimKey set to true.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("emblemtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("degreetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Season text keys are later converted from strings to integers in
            // StartLoadMasterRankingSeazonText.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("masterrankingseasontextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("battlekeywordmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("emotetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("itemtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("arenatextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Card set name text is not kept as a dictionary. StartLoadCardSetNameText turns it
            // into a CardSetNameMgr.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cardsetnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cardvoicetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Practice text. Parsed into PracticeTextDic, which has a private setter.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("practicetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));


            // Country text is not parsed by a text loader of its own. StartLoadCountry reads it
            // into a temporary dictionary that only the Country constructor sees.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("countrytextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Cards
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("card_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Class character
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("class_chara_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));


            // Build deck package and series masters are fetched together. The package rows end up
            // grouped by their _id in BuildDeckCardListDic.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("build_deck_package_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Series rows become BuildDeckSeriesIdDic, keyed by _id.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("build_deck_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            //Sleeve
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Sleeve series and leader skin series masters are each turned into a dictionary keyed
            // by their id column.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Leader skin series rows go into LeaderSkinSeriesIdDic.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("leader_skin_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Emblem
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("emblem_data", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Degree
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("degree_data", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Country
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("country_data", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Rank
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("rank_data", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Item
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("item_master", Cute.ResourcesManager.AssetLoadPathType.Master, false));



            //AI_Common
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_common", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // StartLoadAICommonData concatenates the five common AI files, in this order, into
            // AICommonDataList. LoadCardData passes the same five names in the same order, so the
            // two lists have to change together.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_common_2", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Third common AI file. Its rows follow those of the first two files in the combined
            // list.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_common_3", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_common_4", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_common_5", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //AI_Ally_Common（敵味方問わずに使えるAIマスターデータ）
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_ally_common", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // The five ally-common files mirror the common set, and StartLoadAIAllyCommonData
            // reads them in this order into AIAllyCommonDataList.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_ally_common_2", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Third ally-common file. Its rows are appended after the first two files' rows.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_ally_common_3", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_ally_common_4", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_ally_common_5", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //AI_Style（作戦方針モード用AI）
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_common", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Arisa
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Per-character strategy files, numbered 9 through 14. LoadCardData's _ai_style_dirs
            // array lists the same names with an "ai/" prefix, and AIStyleDic is keyed by those
            // prefixed names.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_arisa_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Erika
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Same six-file pattern as the block above. Adding or removing a file here also needs
            // the matching entry in _ai_style_dirs, or parsing asks for an asset that was not
            // fetched.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_erika_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Issabelle
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Another six-file character block. Each file becomes its own AIStyleDic entry, not
            // part of a shared list.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_issabelle_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Rowen
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Same numbering, 9 through 14. The order within the block does not affect lookups,
            // because AIStyleDic is keyed by name.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_rowen_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Luna
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Six more style files, parsed one list per file by StartLoadAIStyleData.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_luna_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Urias
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Six more style files. The same names must appear in _ai_style_dirs.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_urias_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //Eris
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_9", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // Last per-character block. The epilogue file queued after it is also listed last in
            // _ai_style_dirs.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_10", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_11", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_12", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_13", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_exstory_eris_14", Cute.ResourcesManager.AssetLoadPathType.Master, false));

            //ai_style_epilogue
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_style_epilogue", Cute.ResourcesManager.AssetLoadPathType.Master, false));


            //AI_ExecutePlayerLine（AIの退場ダメージマスターデータ）
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai_execute_line", Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // The two file-list CSVs belong to this first group because the callback must read
            // them before it knows which deck and emote files to fetch.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(AI_DECK_FILELIST_NAME, Cute.ResourcesManager.AssetLoadPathType.Master, false));
            // The emote file list, fetched alongside the deck file list for the same reason.
            Paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(AI_EMOTE_FILELIST_NAME, Cute.ResourcesManager.AssetLoadPathType.Master, false));


            //---------------------------------------------------------------------------------------

            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(Paths, () =>
                {
                    // Runs after the first group has been fetched. The deck file list is read by
                    // its folder-qualified name and cast to TextAsset. The cast gives null if the
                    // loaded object is not a TextAsset.
                    string name_file = Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai/ai_deck_filelist", Cute.ResourcesManager.AssetLoadPathType.Master, true);
                    // LoadObject returns the fetched asset directly, so the deck names are
                    // available inside this callback without another coroutine.
                    TextAsset csvtext_file = Cute.Toolbox.ResourcesManager.LoadObject(name_file) as TextAsset;
                    // Utility.ConvertCSV turns the text into an ArrayList of row ArrayLists. The
                    // result is stored on the instance because LoadCardData calls GetFileNameList
                    // again to parse the same decks.
                    this.AIDeckFileNameList = new AIDeckFileNameList(Utility.ConvertCSV(csvtext_file.ToString()));

                    // The deck names returned here are bare names. They become download names
                    // below, and LoadCardData later prefixes them with "ai/" to load them.
                    List<string> deck_name_list = this.AIDeckFileNameList.GetFileNameList();

                    // Collects the second download group. Deck names come first, then emote names.
                    List<string> _paths = new List<string>();
                    
                    // One download path per deck name. An empty file list adds nothing.
                    for (int i = 0; i < deck_name_list.Count; i++)
                    {
                        // The last argument is false, as with every other download name, so these
                        // entries match what the first group used.
                        _paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(deck_name_list[i], Cute.ResourcesManager.AssetLoadPathType.Master, false));
                    }

                    // The emote file list is read the same way, from its folder-qualified name.
                    string name_file_emote = Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai/ai_emote_filelist", Cute.ResourcesManager.AssetLoadPathType.Master, true);
                    // Cast to TextAsset in the same way as the deck list.
                    TextAsset csvtext_file_emote = Cute.Toolbox.ResourcesManager.LoadObject(name_file_emote) as TextAsset;
                    // Kept on the instance, because LoadCardData passes GetFileNameList from it to
                    // StartLoadAIEmoteData.
                    this.AIEmoteFileNameList = new AIEmoteFileNameList(Utility.ConvertCSV(csvtext_file_emote.ToString()));

                    // Emote names are appended after the deck names in _paths, so both sets are
                    // fetched as one group.
                    List<string> emote_name_list = this.AIEmoteFileNameList.GetFileNameList();

                    // One download path per emote name, built the same way as the deck paths.
                    for (int i = 0; i < emote_name_list.Count; i++)
                    {
                        // Added to the same list as the deck paths.
                        _paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(emote_name_list[i], Cute.ResourcesManager.AssetLoadPathType.Master, false));
                    }

                    // Copies the second group into Paths so the final RemoveAssetGroup(Paths) in
                    // LoadCardData also releases these deck and emote assets.
                    Paths.AddRange(_paths);
                    //ダウンロードが終わったのち、ファイル単位で読み込みを行う
                    Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(_paths, () =>
                    {
                        //コールバック後に読み込む
                        LoadCardData();
                    }, true);

                }, true);
        }
        /// <summary>
        /// Parses every fetched master synchronously, then starts the emotion-CSV fetch. Required
        /// order: tutorial text before both tutorial masters, ClassCharacterList before the emotion
        /// section, and the AI file lists (set in Refresh's callback) before StartLoadAIDeckData
        /// and StartLoadAIEmoteData. Each loader reads its asset with LoadObject and finishes
        /// before the next call, so a dependent loader sees the complete result of the one before
        /// it.
        /// </summary>
        private void LoadCardData()
        {
            #region チュートリアルテキストの読み込み
            // Must run before either StartLoadTutorial call. Those calls index TutorialDic with
            // the text IDs found in tutorial rows.
            StartLoadTutorialText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/tutorialtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            // Same condition as in Refresh, so these two masters are parsed only when they were
            // also fetched. When the branch is skipped, TutorialAreaSelectList stays null and
            // TutorialDictionary holds only story tutorial rows.
            if (Data.Load.data.user_tutorial.tutorial_step != 100
                || Cute.Toolbox.ResourcesManager.IsLoadTutorialData())
            {
                //チュートリアルデータの読み込み
                StartLoadTutorial(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorial/tutorial_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
                //チュートリアルデータの読み込み
                StartLoadTutorialAreaSelect(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorial/tutorial_areaselect_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            }

            //チュートリアルデータの読み込み
            StartLoadTutorial(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tutorial/story_tutorial_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));

            #region カード名テキストの読み込み
            // Each text loader assigns a fresh dictionary to its property and fills it from the
            // localized JSON for the current region. A second run of LoadCardData therefore
            // replaces these tables rather than merging into them.
            StartLoadCardNameText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/cardnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 種族名テキストの読み込み
            // Tribe names go into a fresh TribeNameDic.
            StartLoadTribeNameText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/tribenametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region カード説明テキストの読み込み
            // Skill descriptions go into a fresh SkillDescDic.
            StartLoadSkillDescText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/skilldesctextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region カードフレーバーテキストの読み込み
            // Flavour text goes into a fresh FlavourTextDic.
            StartLoadFlavourText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/flavourtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region バフテキストの読み込み
            // Buff text goes into a fresh BuffTextDic.
            StartLoadBuffText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/bufftextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region スリーブ名テキスト
            // Sleeve names. The sleeve master itself is parsed separately below by
            // StartLoadSleeve.
            StartLoadSleeveText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/sleevenametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region スリーブシリーズテキスト
            // Sleeve series names, kept apart from the sleeve series master dictionary built by
            // StartLoadSleeveSeries.
            StartLoadSleeveSeriesText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/sleeveseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion
            #region スリーブ商品テキスト
            StartLoadSleeveProductText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/sleeveproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion
            #region スキン商品テキスト
            // Leader skin product text goes into a dictionary with a private setter, so only this
            // loader replaces it.
            StartLoadLeaderSkinProductText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/leaderskinproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion
            #region スキンシリーズテキスト
            StartLoadLeaderSkinSeriesText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/leaderskinseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion
            #region ビルドデッキ商品テキスト
            // Build deck product and series texts are loaded before the build deck masters, but
            // neither loader reads the other's result in this method.
            StartLoadBuildDeckProductText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/builddeckproducttextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion
            #region ビルドデッキシリーズテキスト
            StartLoadBuildDeckSeriesText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/builddeckseriestextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region クラスキャラテキスト辞書
            // Class character names go into ClassCharaTextDic.
            StartLoadClassCharaText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/classcharanametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 称号テキスト辞書
            // Emblem, degree, season and card set name texts pass isTrimKey as true to
            // LoadLocalizeJsonAndParse. All other text loaders here use the default false.
            StartLoadEmblemText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/emblemtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 階級テキスト辞書
            // Degree text, also loaded with isTrimKey true.
            StartLoadDegreeText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/degreetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region クラスマッチレーティングシーズンテキスト辞書
            // Season texts end up keyed by int rather than string. The conversion happens inside
            // StartLoadMasterRankingSeazonText.
            StartLoadMasterRankingSeazonText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/masterrankingseasontextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region キーワードポップアップテキストの読み込み
            // Battle keyword text goes into BattleKeyWordDic.
            StartLoadBattleKeyWordText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/battlekeywordmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region エモートテキストの読み込み
            // Emote word text goes into EmoteWordDic.
            StartLoadEmoteMasterText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/emotetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region アイテムテキストの読み込み
            // Item text goes into ItemTextDic. The item master rows are parsed separately by
            // StartLoadItem further down.
            StartLoadItemMasterText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/itemtextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region アリーナマスターの読み込み

            // Arena text goes into ArenaTextDic.
            StartLoadArenaMasterText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/arenatextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region カードセット名テキストの読み込み
            // Card set names are turned into a CardSetNameMgr that pairs each set's long name with
            // its short name.
            StartLoadCardSetNameText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/cardsetnametextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region カード音声テキストの読み込み
            // Card voice text goes into CardVoiceTextDic.
            StartLoadCardVoiceText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/cardvoicetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 旧修練場テキストの読み込み
            // Practice text goes into PracticeTextDic.
            StartLoadPracticeText(Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/practicetextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region カードの読み込み
            // Replaces CardList with one Card per row of the card master.
            StartLoadCard(Cute.Toolbox.ResourcesManager.GetAssetTypePath("card/card_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region プレイアブルキャラカードの読み込み
            // Must run before the emotion section below, which walks ClassCharacterList to build
            // one emotion CSV name per character. It also marks acquired skins through GameMgr.
            StartLoadClassCharacter(Cute.Toolbox.ResourcesManager.GetAssetTypePath("chara/class_chara_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region BuildDeckカードの読み込み
            // Builds BuildDeckCardListDic, grouping package rows by _id.
            StartLoadBuildDeckCards(Cute.Toolbox.ResourcesManager.GetAssetTypePath("builddeck/build_deck_package_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region BuildDeckマスターの読み込み
            // Builds BuildDeckSeriesIdDic from the series rows.
            StartLoadBuildDeckSeries(Cute.Toolbox.ResourcesManager.GetAssetTypePath("builddeck/build_deck_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region スリーブの読み込み
            // Builds both SleeveList and SleeveIdDic from a single pass over the sleeve master.
            StartLoadSleeve(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve/sleeve_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region スリーブシリーズの読み込み
            // Builds SleeveSeriesIdDic keyed by series id.
            StartLoadSleeveSeries(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve/sleeve_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region スキンシリーズの読み込み
            // Builds LeaderSkinSeriesIdDic keyed by series id.
            StartLoadSkinSeries(Cute.Toolbox.ResourcesManager.GetAssetTypePath("skin/leader_skin_series_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 称号の読み込み
            // Replaces EmblemMgr with a manager filled from the emblem rows.
            StartLoadEmblem(Cute.Toolbox.ResourcesManager.GetAssetTypePath("emblem/emblem_data", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 階級の読み込み
            // Replaces DegreeMgr with a manager filled from the degree rows.
            StartLoadDegree(Cute.Toolbox.ResourcesManager.GetAssetTypePath("degree/degree_data", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region 国データの読み込み
            // Only the country data path is passed in. StartLoadCountry opens the country text
            // master itself.
            StartLoadCountry(Cute.Toolbox.ResourcesManager.GetAssetTypePath("etc/country_data", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region ランクの読み込み
            // Replaces RankList from the rank data CSV.
            StartLoadRank(Cute.Toolbox.ResourcesManager.GetAssetTypePath("rank/rank_data", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region アイテムの読み込み
            // Replaces ItemList from the item master CSV.
            StartLoadItem(Cute.Toolbox.ResourcesManager.GetAssetTypePath("item/item_master", Cute.ResourcesManager.AssetLoadPathType.Master, true));
            #endregion

            #region AI危険度、アドバンテージマスターの読み込み
            /////////////////////////////////////
            //AI危険度、アドバンテージマスター //
            /////////////////////////////////////

            StartLoadAIStyleCommonParam(
                Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai/ai_style_common", Cute.ResourcesManager.AssetLoadPathType.Master, true));

            // Folder-qualified names of the style files queued in Refresh. StartLoadAIStyleData
            // keys AIStyleDic by these exact strings, so lookups must use the "ai/"-prefixed form.
            string[] _ai_style_dirs = new string[]{"ai/ai_style_exstory_arisa_9","ai/ai_style_exstory_arisa_10", "ai/ai_style_exstory_arisa_11", "ai/ai_style_exstory_arisa_12", "ai/ai_style_exstory_arisa_13", "ai/ai_style_exstory_arisa_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_erika_9","ai/ai_style_exstory_erika_10", "ai/ai_style_exstory_erika_11", "ai/ai_style_exstory_erika_12", "ai/ai_style_exstory_erika_13", "ai/ai_style_exstory_erika_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_issabelle_9","ai/ai_style_exstory_issabelle_10", "ai/ai_style_exstory_issabelle_11", "ai/ai_style_exstory_issabelle_12", "ai/ai_style_exstory_issabelle_13", "ai/ai_style_exstory_issabelle_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_rowen_9","ai/ai_style_exstory_rowen_10", "ai/ai_style_exstory_rowen_11", "ai/ai_style_exstory_rowen_12", "ai/ai_style_exstory_rowen_13", "ai/ai_style_exstory_rowen_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_luna_9","ai/ai_style_exstory_luna_10", "ai/ai_style_exstory_luna_11", "ai/ai_style_exstory_luna_12", "ai/ai_style_exstory_luna_13", "ai/ai_style_exstory_luna_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_urias_9","ai/ai_style_exstory_urias_10", "ai/ai_style_exstory_urias_11", "ai/ai_style_exstory_urias_12", "ai/ai_style_exstory_urias_13", "ai/ai_style_exstory_urias_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_exstory_eris_9","ai/ai_style_exstory_eris_10", "ai/ai_style_exstory_eris_11", "ai/ai_style_exstory_eris_12", "ai/ai_style_exstory_eris_13", "ai/ai_style_exstory_eris_14" , //キャラ別AI_Behaviour
                        "ai/ai_style_epilogue"}; //キャラ別AI_Behaviour

            // Each entry becomes its own list in a new AIStyleDic. A name listed twice here would
            // make the dictionary Add throw ArgumentException.
            StartLoadAIStyleData(_ai_style_dirs);

            /////////////////
            //AIアドバンテージ //
            /////////////////

            //敵AIのプレイヤー退場時ダメージ値
            string name = Cute.Toolbox.ResourcesManager.GetAssetTypePath("ai/ai_execute_line", Cute.ResourcesManager.AssetLoadPathType.Master, true);
            // Replaces AIExecuteLineList with the rows of the execute-line table.
            StartLoadAIExecuteLineData(name);

            #endregion


            #region AIマスターの読み込み
            ////////////
            //AIマスター //
            ////////////

            string[] _ai_common_dirs = new string[]{
                "ai/ai_common","ai/ai_common_2", "ai/ai_common_3", "ai/ai_common_4", "ai/ai_common_5" }; //敵AIによる選択判断

            // The five files are read in array order and their rows appended to one list, so rows
            // from ai_common come before those from ai_common_2, and so on.
            StartLoadAICommonData(_ai_common_dirs);

            //ai_commonと同じように行動条件を組み込みたいので作戦方針直前にマージされる汎用AIを使えるようにしてやる

            /////////////////////
            //アリーナ専用AIマスター //
            /////////////////////

            string[] _ai_ally_common_dirs = new string[]{
                "ai/ai_ally_common", "ai/ai_ally_common_2", "ai/ai_ally_common_3", "ai/ai_ally_common_4", "ai/ai_ally_common_5"}; //敵AIによる選択判断

            // Same concatenation as the common set, but into AIAllyCommonDataList.
            StartLoadAIAllyCommonData(_ai_ally_common_dirs);

            /////////////////////
            //敵AIカードデッキ //
            /////////////////////

            StartLoadAIDeckData(this.AIDeckFileNameList.GetFileNameList().ToArray());

            /////////////////////
            //敵Emote_AIマスター //
            /////////////////////


            StartLoadAIEmoteData(this.AIEmoteFileNameList.GetFileNameList().ToArray());

            #endregion

            #region クラスキャラ毎のエモーションCSV

            // Download paths of each character's emotion CSV. Index i refers to
            // ClassCharacterList[i].
            List<string> emotionCsvDownLoadPath = new List<string>();
            // Bare keys kept in the same order as the download paths. StartLoadEmoteData reads
            // list[i] for ClassCharacterList[i], so this list must stay parallel to
            // ClassCharacterList.
            List<string> emotionCsvLoadPath = new List<string>();
            // One entry per character row, including rows that share a skin_id. StartLoadEmoteData
            // then loads a shared skin_id only once.
            for (int i = 0; i < ClassCharacterList.Count; i++)
            {
                // The emotion file is chosen by skin_id. A character with skin_id 3, for example,
                // uses the key "emote_chara_3".
                int id = ClassCharacterList[i].skin_id;
                // The key format must match the one in GetEmotionTypePath, so dynamically loaded
                // emotions use the same asset names.
                string key = string.Format("emote_chara_{0}", id);
                // The download path uses the CharaMaster path type with the last argument false.
                // The matching load path is built later from the key, with the last argument true.
                string csvDownLoadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(key, Cute.ResourcesManager.AssetLoadPathType.CharaMaster, false);
                //リストに追加
                emotionCsvDownLoadPath.Add(csvDownLoadPath);
                // The bare key is stored, not the download path, because StartLoadEmoteData
                // converts it to a load path itself.
                emotionCsvLoadPath.Add(key);
            }

            // A third fetch. The emotion CSV names are only known once ClassCharacterList is
            // parsed, so they could not join the groups fetched in Refresh.
            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(emotionCsvDownLoadPath, () =>
            {
                //データの読み込み
                StartLoadEmoteData(emotionCsvLoadPath);
                //ダウンロード後のAssetBundleをメモリ上から解放する
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(emotionCsvDownLoadPath);
                //パスの開放
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(Paths);

                // Set last, after parsing and after both groups are released. This is the only
                // place in the class where the flag becomes true.
                isMasterDataLoaded = true;
            }, true);
            #endregion
        }

        /// <summary>
        /// カードマスターを読み込みます
        /// </summary>
        public void StartLoadCard(string fileName)
        {
            // Replaces CardList rather than appending to it. Rows become Card objects in file
            // order, each row's ArrayList copied into a string array for the constructor.
            CardList = new List<Card>();
            // The asset must already be fetched, since LoadObject is called directly with no
            // download step of its own.
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            // ConvertCSV returns one ArrayList per record. The loop below treats every entry as a
            // data row.
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata) {
				// ToArray(typeof(string)) requires every field in the row to be a string. The cast
				// to string[] follows from that element type.
				string[] rec = (string[])elem.ToArray (typeof(string));
				CardList.Add (new Card (rec));
			}

            // Drops this method's reference to the text asset before returning.
            csvtext = null;
        }


        /// <summary>
        /// チュートリアルテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadTutorialText(string fileName)
        {
            // Assigns a fresh dictionary before filling, so the property never holds entries from
            // an earlier load.
            TutorialDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(TutorialDic, fileName);
        }

        /// <summary>
        /// カード名テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadCardNameText(string fileName)
        {
            // Card names go into a new dictionary with untrimmed keys, since the default isTrimKey
            // is false.
            CardNameDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(CardNameDic, fileName);
        }

        /// <summary>
        /// キーワードポップアップテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBattleKeyWordText(string fileName)
        {
            // Battle keyword text is replaced with a fresh table on each call.
            BattleKeyWordDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(BattleKeyWordDic, fileName);
        }

        /// <summary>
        /// エモートテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadEmoteMasterText(string fileName)
        {
            EmoteWordDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(EmoteWordDic, fileName);
        }

        /// <summary>
        /// アイテムテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadItemMasterText(string fileName)
        {
            // Item text is replaced with a fresh table on each call.
            ItemTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(ItemTextDic, fileName);
        }

        /// <summary>
        /// アリーナ参加条件テキストを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadArenaMasterText(string fileName)
        {
            ArenaTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(ArenaTextDic, fileName);
        }

        /// <summary>
        /// 種族名テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadTribeNameText(string fileName)
        {
            TribeNameDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(TribeNameDic, fileName);
        }

        /// <summary>
        /// カード説明テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSkillDescText(string fileName)
        {
            // Skill description text is replaced with a fresh table on each call.
            SkillDescDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(SkillDescDic, fileName);
        }

        /// <summary>
        /// カードフレーバーテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadFlavourText(string fileName)
        {
            FlavourTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(FlavourTextDic, fileName);
        }

        /// <summary>
        /// カードバフテキストを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBuffText(string fileName)
        {
            BuffTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(BuffTextDic, fileName);
        }

        /// <summary>
		/// スリーブ名テキストマスターを読み込みます
		/// </summary>
		/// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSleeveText(string fileName)
        {
            // Sleeve names are loaded with the same pattern as the other text tables: fresh
            // dictionary, then a region-based fill.
            SleeveTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(SleeveTextDic, fileName);
        }


        /// <summary>
        /// スリーブシリーズ名テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSleeveSeriesText(string fileName)
        {
            SleeveSeriesTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(SleeveSeriesTextDic, fileName);
        }
        

        /// <summary>
        /// スリーブ商品テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSleeveProductText(string fileName)
        {
            SleeveProductTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(SleeveProductTextDic, fileName);
        }

        /// <summary>
        /// スキン商品テキストマスター
        /// </summary>
        public void StartLoadLeaderSkinProductText(string fileName)
        {
            // The setter is private, so this method is the only writer of this table in the class.
            LeaderSkinProductTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(LeaderSkinProductTextDic, fileName);
        }
        /// <summary>
        /// スキンシリーズ名テキストマスター
        /// </summary>
        public void StartLoadLeaderSkinSeriesText(string fileName)
        {
            // Also has a private setter. The table is replaced whenever this method runs.
            LeaderSkinSeriesTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(LeaderSkinSeriesTextDic, fileName);
        }

        /// <summary>
        /// Buildデッキシリーズテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBuildDeckSeriesText(string fileName)
        {
            // Build deck series text, replaced with a fresh table on each call.
            BuildDeckSeriesTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(BuildDeckSeriesTextDic, fileName);
        }

        /// <summary>
        /// Buildデッキ商品テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBuildDeckProductText(string fileName)
        {
            // Build deck product text, replaced with a fresh table on each call.
            BuildDeckProductTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(BuildDeckProductTextDic, fileName);
        }

        /// <summary>
        /// クラスキャラテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadClassCharaText(string fileName)
        {
            // Class character names, replaced with a fresh table on each call.
            ClassCharaTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(ClassCharaTextDic, fileName);
        }

        /// <summary>
        /// 称号テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        void StartLoadEmblemText(string fileName)
        {
            // Private method, called only from LoadCardData in this class. It fills the emblem
            // text with isTrimKey set to true.
            EmblemTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(EmblemTextDic, fileName, true);
        }
        /// <summary>
        /// 階級テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        void StartLoadDegreeText(string fileName)
        {
            // Same as the emblem text, using degree text with trimmed keys.
            DegreeTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(DegreeTextDic, fileName, true);
        }

        /// <summary>
        /// クラスマッチレーティングシーズンテキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        void StartLoadMasterRankingSeazonText(string fileName)
        {
            // The final table is keyed by int, so the text is first read into a string-keyed
            // temporary dictionary.
            MasterRankingSeasonTextDic = new Dictionary<int, string>();

            // Filled with isTrimKey true before the keys are parsed as integers.
            IDictionary<string, string> dic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(dic, fileName, true);
            foreach (KeyValuePair<string, string> pair in dic)
            {
                // int.Parse throws FormatException for a key that is not a decimal integer. Two
                // keys that parse to the same number, such as "12" and "012", make Add throw
                // ArgumentException.
                MasterRankingSeasonTextDic.Add(int.Parse(pair.Key), pair.Value);
            }
        }
        
        /// <summary>
        /// カードセット名テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        void StartLoadCardSetNameText(string fileName)
        {
            //一時的なマップ
            Dictionary<string, string> dic = new Dictionary<string, string>();
            //マップの取得
            LoadLocalizeJsonAndParse(dic, fileName, true);

            //カードセット名リスト
            const string LONG_SUFFIX = "_long";
            // Keys are split into two maps by suffix. The part before the suffix is the card set
            // ID shared by the long and the short name.
            const string SHORT_SUFFIX = "_short";
            // Card set ID to long name.
            Dictionary<string, string> longNameMap = new Dictionary<string, string>();
            // Card set ID to short name.
            Dictionary<string, string> shortNameMap = new Dictionary<string, string>();
            // Dictionary enumeration order is not guaranteed, which is why the manager is sorted
            // explicitly at the end.
            foreach (KeyValuePair<string, string> pair in dic)
            {
                // Only keys ending in "_long" or "_short" select a target map. The suffix length
                // then tells how many characters to strip.
                string key = pair.Key;
                //長いカードセット名か
                string suffix = String.Empty;
                // Set in one of the two branches below, according to the key's suffix.
                Dictionary<string, string> map = null;
                // "_long" is tested first. A key cannot end in both suffixes, so the order does
                // not change the result.
                if (key.EndsWith(LONG_SUFFIX))
                {
                    // Stripping the suffix leaves the card set ID.
                    suffix = LONG_SUFFIX;
                    // Long names go to longNameMap.
                    map = longNameMap;
                }
                else if (key.EndsWith(SHORT_SUFFIX))
                {
                    // Stripping "_short" leaves the card set ID.
                    suffix = SHORT_SUFFIX;
                    // Short names go to shortNameMap.
                    map = shortNameMap;
                }

                //キーから余計な文字を削る
                int removeIndex = key.Length - suffix.Length;
                // Example: for "101_long", removeIndex is 8 - 5 = 3, and Remove(3) leaves "101".
                // For "101_short", 9 - 6 = 3 gives the same ID, which pairs the two names.
                string cardSetKey = key.Remove(removeIndex);
                // Add throws ArgumentException if two keys reduce to the same ID in one map.
                map.Add(cardSetKey, pair.Value);
            }

            //カードセット名リストの生成
            CardSetNameMgr = new CardSetNameMgr();
            // The long-name map drives the output, so a set with only a short name gets no
            // CardSetName.
            foreach (string key in longNameMap.Keys)
            {
                // The short name is looked up with the same ID. The text file therefore needs both
                // entries for each set; a long key without a short partner makes the indexer throw
                // KeyNotFoundException.
                CardSetNameMgr.Add(new CardSetName(key, longNameMap[key], shortNameMap[key]));
            }
            // Sorted once, after all entries are added, because they were added in the
            // dictionary's unspecified enumeration order.
            CardSetNameMgr.SortById();
        }

        /// <summary>
        /// カードボイステキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadCardVoiceText(string fileName)
        {
            // Card voice text, replaced with a fresh table on each call.
            CardVoiceTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(CardVoiceTextDic, fileName);
        }

        /// <summary>
        /// 旧修練場テキストマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadPracticeText(string fileName)
        {
            // Practice text, replaced with a fresh table on each call.
            PracticeTextDic = new Dictionary<string, string>();
            LoadLocalizeJsonAndParse(PracticeTextDic, fileName);
        }

        /// <summary>
        /// Jsonを読み込み解析し辞書に登録する
        /// </summary>
        /// <param name="dic">登録先の辞書</param>
        /// <param name="fileName">読み込み元のファイル名</param>
        /// <param name="isTrimKey">キーの文字列末尾を削るか</param>
        public void LoadLocalizeJsonAndParse(IDictionary<string, string> dic, string fileName, bool isTrimKey = false)
        {
            // Every text loader funnels through here, so a change here affects all localized
            // tables. The region read from Data.SystemText.RegionCode is used for the main parse.
            // The LanguageHelperChs hook then gets the already filled dictionary, along with the
            // same file name and flag.
            LoadLocalizeJsonAndParseWithRegion(dic, Data.SystemText.RegionCode, fileName, isTrimKey);

            //中国語の場合は追加でカスタマイズ対策を行う
            Tellalin.Extensions.LanguageHelperChs.Wizard_Master_LoadJsonAndParse(dic, fileName, isTrimKey);
        }

        /// <summary>
        /// Jsonを読み込み解析し辞書に登録する、地域コード指定の場合のみにアクセスするのが望ましい
        /// </summary>
        /// <param name="dic">登録先の辞書</param>
        /// <param name="region">リージョンコード</param>
        /// <param name="fileName">読み込み元のファイル名</param>
        public void LoadLocalizeJsonAndParseWithRegion(IDictionary<string, string> dic, string region, string fileName, bool isTrimKey = false)
        {
            // A null result (missing asset, or not a TextAsset) leaves dic as it was, so a text
            // table can end up empty instead of the load stopping.
            TextAsset text = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            if(text != null)
            {
				// The region code and isTrimKey are forwarded unchanged to LocalizeJson.Parse,
				// which writes its entries into the dictionary the caller passed in.
				LocalizeJson.Parse(dic, region, text.ToString(), isTrimKey);
            }
        }


        /// <summary>
        /// チュートリアルマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadTutorial(string fileName)
        {
            // Called up to twice per load, for the tutorial master and the story tutorial master.
            // Rows are parsed first, then grouped by tutorial_id. Within a group they keep file
            // order, and the second call's rows follow the first's.
            List<TutorialData> list = new List<TutorialData>();
            // The cast result is used straight away, so this asset must be among those already
            // fetched.
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                list.Add(new TutorialData(rec));
            }

            // Created only when null, so the second call appends to the groups created by the
            // first instead of replacing them.
            if (TutorialDictionary == null)
            {
                TutorialDictionary = new Dictionary<int, List<TutorialData>>();
            }

            //テキストリソースIDをテキストに置き換える
            for (int i = 0; i < list.Count; i++)
            {
                // A tutorial_id that appears in both masters gathers rows from both files into one
                // list.
                int key = list[i].tutorial_id;
                // The first row with a given id creates its list.
                if(!TutorialDictionary.ContainsKey(key))
                {
                    TutorialDictionary.Add(key, new List<TutorialData>());
                }

                // Non-empty popup_title and text1 to text3 hold text IDs, which are replaced by
                // the text from TutorialDic. The indexer throws KeyNotFoundException for an ID
                // missing from TutorialDic, so StartLoadTutorialText must run first. Empty or null
                // fields stay as they are.
                if (!string.IsNullOrEmpty(list[i].popup_title))
                {
                    // The row object is changed in place, so after loading the field holds display
                    // text rather than an ID.
                    list[i].popup_title = TutorialDic[list[i].popup_title];
                }
                if (!string.IsNullOrEmpty(list[i].text1))
                {
                    // text1 is replaced by the same rule.
                    list[i].text1 = TutorialDic[list[i].text1];
                }
                if (!string.IsNullOrEmpty(list[i].text2))
                {
                    list[i].text2 = TutorialDic[list[i].text2];
                }
                if (!string.IsNullOrEmpty(list[i].text3))
                {
                    list[i].text3 = TutorialDic[list[i].text3];
                }
                // Added after the text replacement, so the grouped rows hold display text.
                TutorialDictionary[key].Add(list[i]);
            }
            csvtext = null;
        }

        /// <summary>
        /// チュートリアル対象エリア選択マスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadTutorialAreaSelect(string fileName)
        {
            // Unlike most loaders, this one appends to an existing list instead of replacing it.
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            // Created only when null, so a repeated call adds the rows again after the existing
            // entries.
            if (TutorialAreaSelectList == null)
            {
                TutorialAreaSelectList = new List<TutorialAreaSelect>();
            }
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                // One TutorialAreaSelect per CSV row, in file order.
                TutorialAreaSelectList.Add(new TutorialAreaSelect(rec));
            }

            csvtext = null;
        }

        /// <summary>
        /// プレイアブルキャラカードマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadClassCharacter(string fileName)
        {
            // Replaces ClassCharacterList. LoadCardData's emotion section and StartLoadEmoteData
            // both index this list afterwards.
            ClassCharacterList = new List<ClassCharacterMasterData>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                // One ClassCharacterMasterData per row, in file order. That order decides the
                // order of the emotion CSV keys.
                ClassCharacterList.Add(new ClassCharacterMasterData(rec));
            }

            csvtext = null;

            //入手済みキャラフラグを更新
            foreach (int skinId in Data.Load.data._acquiredSkinList)
            {
                // For each acquired skin ID, the matching character parameter object is fetched
                // from GameMgr's data manager. IDs with no match are skipped.
                var classCharaPrm = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmBySkinId(skinId);
                if (classCharaPrm != null)
                {
                    // Marks the character as acquired and clears its new flag in the same step, so
                    // owned skins do not show as new.
                    classCharaPrm.Acquired();
                    classCharaPrm.UnsetNew();
                }
            }
        }


        /// <summary>
        /// BuildDeckカードマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBuildDeckCards(string fileName)
        {
            // Rows are parsed into a flat list first, then grouped by _id in the loop below.
            List<BuildDeckCard> list = new List<BuildDeckCard>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                list.Add(new BuildDeckCard(rec));
            }
            csvtext = null;

            //ID毎に整理
            BuildDeckCardListDic = new Dictionary<int, List<BuildDeckCard>>();
            // Example: rows with _id 5, 5 and 7 give two entries, 5 with its two cards in file
            // order and 7 with one card.
            for (int i = 0; i < list.Count; i++)
            {
                // The grouping key is the package row's _id.
                int key = list[i]._id;
                List<BuildDeckCard> value = null;

                //IDがまだ登録されていなかったら
                if(!BuildDeckCardListDic.ContainsKey(key))
                {
                    // The first row for an id creates and registers the list. Later rows reuse it
                    // through the else branch.
                    value = new List<BuildDeckCard>();
                    BuildDeckCardListDic.Add(key, value);
                }
                else
                {
                    value = BuildDeckCardListDic[key];
                }

                // Appends to whichever list the branches chose, keeping row order within each id.
                value.Add(list[i]);
            }
        }

        /// <summary>
        /// BuildDeckマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadBuildDeckSeries(string fileName)
        {
            // Rows are parsed into a temporary list, and only the dictionary is kept.
            List<BuildDeckSeries> list = new List<BuildDeckSeries>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject( fileName ) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata) {
				string[] rec = (string[])elem.ToArray (typeof(string));
                list.Add(new BuildDeckSeries(rec));
			}
            csvtext = null;

            // Capacity is presized to the row count. Add throws ArgumentException if two rows
            // share an _id.
            BuildDeckSeriesIdDic = new Dictionary<int, BuildDeckSeries>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                BuildDeckSeriesIdDic.Add(list[i]._id, list[i]);
            }
        }

        /// <summary>
		/// スリーブマスターを読み込みます
		/// </summary>
		/// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSleeve(string fileName)
        {
            // SleeveList keeps file order, and SleeveIdDic built below gives lookup by sleeve_id.
            // Both hold the same Sleeve objects.
            SleeveList = new List<Sleeve>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                SleeveList.Add(new Sleeve(rec));
            }
            
            csvtext = null;

            // Add throws ArgumentException for a duplicate sleeve_id.
            SleeveIdDic = new Dictionary<int, Sleeve>(SleeveList.Count);
            for (int i = 0; i < SleeveList.Count; i++)
            {
                SleeveIdDic.Add(SleeveList[i].sleeve_id, SleeveList[i]);
            }
        }

        /// <summary>
        /// スリーブシリーズマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSleeveSeries(string fileName)
        {
            // Only SleeveSeriesIdDic is kept. The row list is a temporary.
            List<SleeveSeries> list = new List<SleeveSeries>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                list.Add(new SleeveSeries(rec));
            }
            
            csvtext = null;

            // Keyed by the series id column. A duplicate id makes Add throw ArgumentException.
            SleeveSeriesIdDic = new Dictionary<int, SleeveSeries>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                SleeveSeriesIdDic.Add(list[i].id, list[i]);
            }
        }

        /// <summary>
        /// スキンシリーズマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadSkinSeries(string fileName)
        {
            // Only LeaderSkinSeriesIdDic is kept. The row list is a temporary.
            List<LeaderSkinSeries> list = new List<LeaderSkinSeries>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata) {
				string[] rec = (string[])elem.ToArray (typeof(string));
                list.Add(new LeaderSkinSeries(rec));
			}
            csvtext = null;

            // Keyed by id, presized to the row count. A duplicate id makes Add throw
            // ArgumentException.
            LeaderSkinSeriesIdDic = new Dictionary<int, LeaderSkinSeries>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                LeaderSkinSeriesIdDic.Add(list[i].id, list[i]);
            }
        }

        /// <summary>
        /// Replaces EmblemMgr with a new manager and adds one Emblem per CSV row. The property has
        /// a private setter, so within this class this method is its only writer.
        /// </summary>
        public void StartLoadEmblem(string fileName)
        {
            EmblemMgr = new EmblemMgr();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata) {
                string[] rec = (string[])elem.ToArray(typeof(string));
                // Rows are added one by one in file order.
                EmblemMgr.Add(new Emblem(rec));
			}
            csvtext = null;
        }
        /// <summary>
        /// Replaces DegreeMgr the same way, adding one Degree per row in file order.
        /// </summary>
        public void StartLoadDegree(string fileName)
        {
            DegreeMgr = new DegreeMgr();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata) {
                string[] rec = (string[])elem.ToArray(typeof(string));
                DegreeMgr.Add(new Degree(rec));
			}
            csvtext = null;
		}

        /// <summary>
        /// Builds a temporary country-name table from the country text master, then passes it to
        /// each Country constructor together with the row. The table is not kept on the instance.
        /// </summary>
        public void StartLoadCountry(string fileName)
        {
            // This path is built here rather than passed in, which is why LoadCardData only
            // supplies the data file.
            string tmpfileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath("text/countrytextmaster", Cute.ResourcesManager.AssetLoadPathType.Master, true);
            Dictionary<string, string> tmpDic = new Dictionary<string, string>();
            // Loaded with untrimmed keys, through the same region-based parse as the other text
            // tables.
            LoadLocalizeJsonAndParse(tmpDic, tmpfileName);
            CountryList = new List<Country>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                // Each Country gets the CSV row and the shared name table.
                CountryList.Add(new Country((string[])elem.ToArray(typeof(string)), tmpDic));
            }
            csvtext = null;
        }

        /// <summary>
        /// Replaces EmoteList with one Emote per row of the given file.
        /// </summary>
        public void StartLoadEmote(string fileName)
        {
            EmoteList = new List<Emote>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                EmoteList.Add(new Emote(rec));
            }
            csvtext = null;
        }

        /// <summary>
        /// Parses each character's emotion CSV into a map from EmotionType to Emotion, stored in
        /// _emotionDic under the skin_id as a string. list must be parallel to ClassCharacterList,
        /// as LoadCardData builds it. Replacing _emotionDic here discards anything loaded earlier,
        /// including emotions added by DynamicLoadEmoteData.
        /// </summary>
        public void StartLoadEmoteData(List<string> list)
        {
            _emotionDic = new Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, Emotion>>();
            for (int i = 0; i < ClassCharacterList.Count; i++)
            {
                // Keys are skin_id strings, so skin_id 3 is stored as "3". DynamicLoadEmoteData
                // callers must use the same form to avoid loading twice.
                int id = ClassCharacterList[i].skin_id;
                // Characters sharing a skin_id read the file only once, the first time.
                if (!_emotionDic.ContainsKey(id.ToString()))
                {
                    // list[i] is the bare key, such as "emote_chara_3". It is turned into a load
                    // path with the CharaMaster type and the last argument true.
                    TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(list[i], Cute.ResourcesManager.AssetLoadPathType.CharaMaster, true)) as TextAsset;
                    // A missing file leaves that skin without an entry, and loading continues with
                    // the next character.
                    if (csvtext != null)
                    {
                        ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
                        Dictionary<ClassCharaPrm.EmotionType, Emotion> dic = new Dictionary<ClassCharaPrm.EmotionType, Emotion>();
                        foreach (ArrayList elem in csvdata)
                        {
                            string[] rec = (string[])elem.ToArray(typeof(string));
                            Emotion emotion = new Emotion(rec);
                            // The numeric emotion_id is cast to the enum. When a file has two rows
                            // with the same emotion type, the first one is kept.
                            ClassCharaPrm.EmotionType type = (ClassCharaPrm.EmotionType)emotion.emotion_id;
                            if (!dic.ContainsKey(type))
                            {
                                dic.Add(type, emotion);
                            }
                        }
                        // Added only after the whole file has been parsed into dic.
                        _emotionDic.Add(id.ToString(), dic);
                        csvtext = null;
                    }
                }
            }
        }

        /// <summary>
        /// エモーションデータfileを動的に読み込みなおす
        /// </summary>
        public void DynamicLoadEmoteData(List<string> loadPathList, List<string> keyList)
        {
            // Same parsing as StartLoadEmoteData, but for caller-supplied pairs: loadPathList[i]
            // is the bare asset key and keyList[i] the dictionary key, so the two lists must match
            // in order. keyList must be at least as long as loadPathList. _emotionDic must already
            // exist, so this runs only after StartLoadEmoteData.
            for (int i = 0; i < loadPathList.Count; i++)
            {
                //エモーションが既に読み込み済みなら読み込まない
                if (!_emotionDic.ContainsKey(keyList[i]))
                {
                    // The asset is expected to be fetched already, for example through paths from
                    // GetEmotionTypePath.
                    TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadPathList[i], Cute.ResourcesManager.AssetLoadPathType.CharaMaster, true)) as TextAsset;
                    if (csvtext != null)
                    {
                        ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
                        Dictionary<ClassCharaPrm.EmotionType, Emotion> dic = new Dictionary<ClassCharaPrm.EmotionType, Emotion>();
                        foreach (ArrayList elem in csvdata)
                        {
                            string[] rec = (string[])elem.ToArray(typeof(string));
                            Emotion emotion = new Emotion(rec);
                            ClassCharaPrm.EmotionType type = (ClassCharaPrm.EmotionType)emotion.emotion_id;
                            // As in the initial load, the first row for each emotion type is kept.
                            if (!dic.ContainsKey(type))
                            {
                                dic.Add(type, emotion);
                            }
                        }
                        // Skipped keys and missing files add nothing, so a later call with the
                        // same key retries the load.
                        _emotionDic.Add(keyList[i], dic);
                        csvtext = null;
                    }
                }
            }
        }

        /// <summary>
        /// 未読み込みのエモーションの読み込みパスを取得します
        /// </summary>
        /// <remarks>エモーションを未読み込みのみキーリストを引数に渡して、未読み込みエモーションCSVを読み込みやすくする</remarks>
        /// <param name="emotionId">エモーションのキー値</param>
        public string GetEmotionTypePath(string emotionId, ref List<string> emotionCsvLoadPath)
        {
            // Example: emotionId "5" gives the key "emote_chara_5". The bare key is appended to
            // the caller's list for loading, and the returned string is the download path for that
            // asset.
            string key = string.Format("emote_chara_{0}", emotionId);
            // The last argument is false, so the returned string is a download name, the same form
            // LoadCardData uses for emotion CSVs.
            string csvDownLoadPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(key, Cute.ResourcesManager.AssetLoadPathType.CharaMaster, false);
            // The caller collects these keys and passes them to DynamicLoadEmoteData as
            // loadPathList once the download finishes.
            emotionCsvLoadPath.Add(key);
            return csvDownLoadPath;
        }

        /// <summary>
        /// アイテムマスターを読み込みます
        /// </summary>
        /// <param name="fileName">読み込み対象ファイル名</param>
        public void StartLoadItem(string fileName)
        {
            // Replaces ItemList with one Item per row, in file order.
            ItemList = new List<Item>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                ItemList.Add(new Item(rec));
            }
            csvtext = null;
        }

		public void StartLoadRank(string fileName)
		{
            // Replaces RankList with one Rank per row, in file order.
            RankList = new List<Rank>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject( fileName ) as TextAsset;
			ArrayList csvdata = Utility.ConvertCSV (csvtext.ToString());
			foreach(ArrayList elem in csvdata)
			{
				string[] rec = (string[])elem.ToArray(typeof(string));
                RankList.Add(new Rank(rec));
			}
			csvtext = null;
		}

        // AIマスターを読み込みます
        public void StartLoadAICommonData(string[] fileList)
        {
            // Rebuilt on each call. Rows from every file go into one list, in the order of
            // fileList and then of rows within each file.
            AICommonDataList = new List<AICardDataAsset>();

            foreach (string fileNameBase in fileList)
            {
                // The names passed in already include the "ai/" folder, so they are used without a
                // prefix.
                string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileNameBase, Cute.ResourcesManager.AssetLoadPathType.Master, true);
                TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
                ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
                foreach (ArrayList elem in csvdata)
                {
                    string[] rec = (string[])elem.ToArray(typeof(string));
                    AICommonDataList.Add(new AICardDataAsset(rec));
                }
                csvtext = null;
            }
        }

        //アリーナ専用のAIマスター、味方と敵問わずに使えるAIマスターを仕込む
        public void StartLoadAIAllyCommonData(string[] fileList)
        {
            // Same concatenation as StartLoadAICommonData, but into AIAllyCommonDataList.
            AIAllyCommonDataList = new List<AICardDataAsset>();

            foreach (string fileNameBase in fileList)
            {
                // Names arrive with their folder already included, as with the common files.
                string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileNameBase, Cute.ResourcesManager.AssetLoadPathType.Master, true);
                TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
                ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
                foreach (ArrayList elem in csvdata)
                {
                    string[] rec = (string[])elem.ToArray(typeof(string));
                    AIAllyCommonDataList.Add(new AICardDataAsset(rec));
                }
                csvtext = null;
            }
        }

        // AIICardDeckを読み込み 出来ることを記述する
        public void StartLoadAIDeckData(string[] fileList)
        {
            // Each deck file gets its own list in a fresh dictionary.
            AIDeckDic = new Dictionary<string, List<AICardDataAsset>>();

            foreach (string fileNameBase in fileList)
            {
                // The names from the deck file list are bare, so "ai/" is prepended here. The same
                // prefixed string is the dictionary key, so lookups must use "ai/" plus the deck
                // name.
                string setFilePath = "ai/" + fileNameBase;

                string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(setFilePath, Cute.ResourcesManager.AssetLoadPathType.Master, true);

                List<AICardDataAsset> list = new List<AICardDataAsset>();

                TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
                ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());

                foreach (ArrayList elem in csvdata)
                {
                    string[] rec = (string[])elem.ToArray(typeof(string));
                    list.Add(new AICardDataAsset(rec));
                }

                // A name listed twice in the deck file list makes Add throw ArgumentException.
                AIDeckDic.Add(setFilePath, list);

                csvtext = null;
            }
        }

        // AIマスターを読み込みます
        public void StartLoadAIStyleCommonParam(string fileName)
        {
            // Replaces AIStyleCommonDataList with one AIPolicyDataAsset per row of the common
            // style file.
            AIStyleCommonDataList = new List<AIPolicyDataAsset>();

            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                AIStyleCommonDataList.Add(new AIPolicyDataAsset(rec));
            }
            csvtext = null;
        }

        // AIの作戦方針モード用情報を読み込み 出来ることを記述する
        public void StartLoadAIStyleData(string[] fileList)
        {
            // Fresh dictionary holding one list per style file.
            AIStyleDic = new Dictionary<string, List<AIPolicyDataAsset>>();

            foreach (string fileNameBase in fileList)
            {
                // Unlike the deck and emote loaders, no prefix is added here. The caller's names
                // already carry "ai/".
                string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileNameBase, Cute.ResourcesManager.AssetLoadPathType.Master, true);


                List<AIPolicyDataAsset> list = new List<AIPolicyDataAsset>();

                TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
                ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());

                foreach (ArrayList elem in csvdata)
                {
                    string[] rec = (string[])elem.ToArray(typeof(string));
                    list.Add(new AIPolicyDataAsset(rec));
                }
                // Keyed by the name exactly as passed in, for example "ai/ai_style_epilogue".
                AIStyleDic.Add(fileNameBase, list);
                csvtext = null;
            }
        }

        // AIマスターを読み込みます
        public void StartLoadAIExecuteLineData(string fileName)
        {
            // Replaces AIExecuteLineList with one AIExecuteDamageDataAsset per row.
            AIExecuteLineList = new List<AIExecuteDamageDataAsset>();
            TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
            ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
            foreach (ArrayList elem in csvdata)
            {
                string[] rec = (string[])elem.ToArray(typeof(string));
                AIExecuteLineList.Add(new AIExecuteDamageDataAsset(rec));
            }
            csvtext = null;
        }

        /// <summary>
        /// AIのEmote制御を司ります
        /// </summary>
        public void StartLoadAIEmoteData(string[] fileList)
        {
            // Mirrors StartLoadAIDeckData: one list per emote file, keyed by "ai/" plus the bare
            // name from the emote file list.
            AIEmoteDic = new Dictionary<string, List<AIEmoteDataAsset>>();

            foreach (string fileNameBase in fileList)
            {
                // The prefixed string is both the load name and the dictionary key.
                string setFilePath = "ai/" + fileNameBase;

                string fileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(setFilePath, Cute.ResourcesManager.AssetLoadPathType.Master, true);

                List<AIEmoteDataAsset> list = new List<AIEmoteDataAsset>();

                TextAsset csvtext = Cute.Toolbox.ResourcesManager.LoadObject(fileName) as TextAsset;
                ArrayList csvdata = Utility.ConvertCSV(csvtext.ToString());
                foreach (ArrayList elem in csvdata)
                {
                    string[] rec = (string[])elem.ToArray(typeof(string));
                    list.Add(new AIEmoteDataAsset(rec));
                }

                // A name listed twice in the emote file list makes Add throw ArgumentException.
                AIEmoteDic.Add(setFilePath, list);

                csvtext = null;
            }
        }

        /// <summary>
        /// ui_download用追加ファイルかどうか
        /// </summary>
        /// <param name="fileName">検証するファイル名</param>
        /// <param name="isToLower">小文字で比較するかどうか</param>
        /// <param name="filePath">ファイルのパス(trueのときのみ)</param>
        /// <returns>ui_download用追加ファイルかどうか</returns>
        public bool IsUiDownloadAdditionFile(string fileName, bool isToLower, out string filePath)
        {
            // Scans the list in order and returns the first entry whose name matches. With
            // isToLower, the argument is lowercased once and compared with each entry's LowerName;
            // otherwise Name is compared exactly. Only file names are compared, so entries with
            // the same name in different folders resolve to the one added first.
            string toLowerFileName = (isToLower) ? fileName.ToLower() : string.Empty;
            // An empty list returns false, with filePath set to null.
            for (int i = 0; i < UiDownloadAdditionFileList.Count; i++)
            {
                FileInfo info = UiDownloadAdditionFileList[i];

                //小文字で比較する場合
                if (
                    (isToLower && info.LowerName == toLowerFileName) ||
                    (!isToLower && info.Name == fileName)
                    )
                {
                    // Returns the full stored path, with its forward slashes, not just the matched
                    // name.
                    filePath = info.Path;
                    return true;
                }
            }

            // The out parameter has to be assigned on every path, so a miss reports null.
            filePath = null;
            return false;
        }

        #endregion

        #region ユーザー定義構造体
        /// <summary>
        /// uiファイル情報
        /// </summary>
        public class FileInfo
        {
            //定数
            private const string DELIMITER = "/";

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="path">パス</param>
            public FileInfo(string path)
            {
                // Example: "ui\\icons\\Card.PNG" becomes the Path "ui/icons/Card.PNG". The part
                // after the last slash gives the Name "Card.PNG" and the LowerName "card.png".
                Path = path.Replace("\\", "/");
                // Starts as the whole normalized path, and is trimmed below when it contains a
                // slash.
                Name = Path;

                //パスからファイル名を取得する
                int index = Name.LastIndexOf(DELIMITER);
                // With no slash, the whole path is already the file name and is kept as it is.
                if (index >= 0)
                {
                    // Removes everything up to and including the last slash.
                    Name = Name.Remove(0, index + 1);
                }

                //小文字化
                LowerName = Name.ToLower();
            }

            /// <summary>
            /// パス
            /// </summary>
            public string Path { get; private set; }

            /// <summary>
            /// ファイル名
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// 小文字のファイル名
            /// </summary>
            public string LowerName { get; private set; }
        }
        #endregion
    }
}
