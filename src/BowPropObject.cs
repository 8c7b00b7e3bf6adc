using UnityEngine;

/// <summary>
/// A bow trap on the board: every Turn turns it shoots an arrow (DungeonProjectTile) the way it
/// looks, which hurts the party when it reaches the player.
/// </summary>
public class BowPropObject : DefaultPropObject, IRemainCountObject
{
    const float ArrowSpeed = 400f;

    public override Coroutine UpdateTurn()
    {
        if (!gameObject.activeSelf)
            return null;

        PropProperty prop = GetPorpProperty();
        prop.ProgressTurn++;
        if (prop.ProgressTurn >= prop.Turn)
        {
            prop.ProgressTurn = 0;
            GameObject arrow = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, prop.ResourceName + "_arrow"));
            arrow.GetOrAddComponent<DungeonProjectTile>().Shoot(prop, (Direction)prop.DefaultLook, ArrowSpeed,
                Strings.GetResourcePath(Strings.Path.dungeon, prop.ResourceName + "_hit"));
        }
        return null;
    }

    /// <summary>
    /// Turns left before the next shot.
    /// </summary>
    public int RemainActiveTurn()
    {
        return GetPorpProperty().Turn - GetPorpProperty().ProgressTurn;
    }
}
