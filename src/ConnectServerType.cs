/// <summary>
/// None is 0 and comes before prod (1), so an unset target names no server.
/// </summary>
public enum ConnectServerType{
	None,
	/// <summary>
	/// Production
	/// </summary>
	prod,
	/// <summary>
	/// 심사용
	/// </summary>
	review,
	/// <summary>
	/// QA접속용
	/// </summary>
	stage,
	/// <summary>
	/// 개발용
	/// </summary>
	dev,
}
