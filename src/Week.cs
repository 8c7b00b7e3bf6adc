/// <summary>
/// The days of a time event's week, as its week list numbers them (1 Monday .. 7 Sunday); the name gives the
/// ENUM_WEEK_ text key.
/// </summary>
public enum Week
{
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6,
    Sunday = 7,
}
