/// <summary>
/// Selects the achievement or mission scene; Achivement is zero and the default.
/// </summary>
public enum AchievementSceneType{
	Achivement,
	Mission,
}
