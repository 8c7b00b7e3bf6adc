/// <summary>
/// Internal contract for setting a weapon atlas from an asset or from table data.
/// </summary>
interface IWeaponSetter
{
	void SetWeponAtlasAsset(AtlasAsset _asset);
	void SetWeponAtlas(_Datatable.ItemEquip _TableData);
}
