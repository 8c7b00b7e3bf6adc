// Stand-ins for three packages that files of the game name in a using line but call nothing of:
// DOTween (DG.Tweening; GameObjectUI), More Effective Coroutines (MovementEffects; ItemCell, GameSettingObject)
// and LINQ to GameObject (Unity.Linq; AtlierEnchantList). Each namespace holds the package's main class, empty.
namespace DG.Tweening { public static class DOTween { } }
namespace MovementEffects { public static class Timing { } }
namespace Unity.Linq { public static class GameObjectExtensions { } }
