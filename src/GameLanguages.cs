/// <summary>
/// Supported language codes; en is zero and therefore the default value.
/// </summary>
public enum GameLanguages 
{
	en,
	ko,
	ja,
	zht,
	zhs,
	th,
	es,
	de
}
