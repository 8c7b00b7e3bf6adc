/// <summary>
/// A party character shown in the dorm, the fitting room and the library, holding the weapon it
/// is dressed with.
/// </summary>
public class DormActor : SpineActor
{
    _Datatable.ItemEquip m_Weapon;

    /// <summary>
    /// Dresses the character with the weapon; its lookAtlas names the weapon's art.
    /// </summary>
    public void SetWeponAtlas(_Datatable.ItemEquip _TableData)
    {
        m_Weapon = _TableData;
    }
}
