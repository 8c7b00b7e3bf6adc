/// <summary>
/// Kinds of timed event that boost gold or experience gained while exploring.
/// </summary>
public enum TimeEventType
{
    none = 0,
    goldboostexplore = 1,
    expboostexplore = 2,

}
