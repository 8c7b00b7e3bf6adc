/// <summary>
/// What an actor casts this action: the skill and where it came from. AttackNumber counts the
/// hit events played so far, picking the matching action event.
/// </summary>
public class SkillSource
{
    public enum Type
    {
        NoramlAttack,
        Skill,
        PassiveSkill,
    }

    public Type SkillFromType;
    public SimulationSkill SimulSkill;
    public int AttackNumber;
}
