/// <summary>Indexes of my page's menus (the footer buttons), as ChangeMenu takes them.</summary>
public static class MYPAGE_MENU_INDEX
{
	public const int BATTLE_MODE = 2;
}
