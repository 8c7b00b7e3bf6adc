/// <summary>
/// Contract reporting how many active turns an object has left.
/// </summary>
public interface IRemainCountObject
{	
	int RemainActiveTurn();
}
