/// <summary>
/// Plain holders pairing a minimum and maximum, as ints or floats.
/// </summary>
public class MinMaxInt
{
    public int min;
    public int max;
}

public class MinMaxFloat
{
    public float min;
    public float max;
}
