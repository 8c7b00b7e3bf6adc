/// <summary>
/// Where a SkillVFX row (its target column) plays: self on the caster, other on each target,
/// target once at the centre of all targets.
/// </summary>
public enum TargetSelectMode
{
	none,
	self,
	other,
	target,
}
