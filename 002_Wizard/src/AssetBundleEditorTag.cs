/// <summary>
/// Names each asset bundle category, keeping the lowercase names in an array that runs parallel to
/// the enum. A category's name is read by indexing categoryNameList with the enum value cast to
/// int: (int)BUNDLE_CATEGORY.UI is 5, which gives "ui". Card stat types are defined alongside.
/// </summary>
public class AssetBundleEditorTag {


    public enum BUNDLE_CATEGORY {
        BG,
        CARD,
        EFFECT,
        MASTER,
        STORY,
        UI,
        UIDOWNLOAD,
        ANIMATION,
        TUTORIAL,
        PACKBOX,
        UILANG,
        STORYLANG,
        FONT,
        /// <summary>
        /// MAX is 13, the number of real categories, which is also the length of categoryNameList;
        /// it has no name entry of its own.
        /// </summary>
        MAX
    }

    public struct categoryProps {
        public string name;
        public categoryProps(string in_name)
        {
            name = in_name;
        }
    }
    /// <summary>
    /// Entries must stay in BUNDLE_CATEGORY order, so a new category needs its name added at the
    /// matching index.
    /// </summary>
    public static categoryProps[] categoryNameList = 
    { 
        new categoryProps("bg"),
        new categoryProps("card"),
        new categoryProps("effect"),
        new categoryProps("master"),
        new categoryProps("story"),
        new categoryProps("ui"),
        new categoryProps("uidownload"),
        new categoryProps("animation"),
        new categoryProps("tutorial"),
        new categoryProps("packbox"),
        new categoryProps("uilang"),
        new categoryProps("storylang"),
        new categoryProps("font")
    };


    public enum CardStatType
    {
        CARD_STAT_NORMAL,
        CARD_STAT_FOIL,
        CARD_STAT_PROMOTION
    }
}
