namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// プレファブをどれを使うかの種別
    /// </summary>
    public enum ProtectionColorType
    {
        /// <summary>
        /// DamageCut is 0 and the rest follow in order, so reordering changes which prefab each
        /// value selects.
        /// </summary>
        DamageCut = 0,       //スキルダメージ軽減
        Indestructible,      //戦闘破壊しない
        MultiInvalid,        //下記のスキル無効全表示
        DamageReflection,    //ダメージ反射
    }
}
