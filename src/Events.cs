/*
 * Plain payload classes for the game's events, grouped by area: drag input, cups, ball contacts,
 * the camera and bear attack animations, the shop, and level flow. They carry only public fields,
 * filled in by whoever raises the event, and a class with no fields is a bare signal. C raises
 * EscapeKeyUpOrBackBtnClickEvent through AddEvent when Escape is released. DragEndEvent pairs an
 * accepted flag with the throw data.
 */
using UnityEngine;

namespace Game
{
    public class DragStartEvent { }
    public class DragContinueEvent { public Vector2 power; }
    public class DragEndEvent { public bool accepted; public ThrowBallData throwBallData; }

    public class CupScoredEvent { public Ball ball; public Cup cup; }
    public class CupBallEnterLidEvent { public Ball ball; public Cup cup; }
    public class CupBallExitLidEvent { public Ball ball; public Cup cup; }
    public class CupHolderSpawnAllEvent { }

    public class BallHitBearPawEvent { public Ball ball; public BearPaw bearPaw; }
    public class BallHitBearEvent { public Ball ball; public Collider bearCol; }
    public class BallLifeTimeOutEvent { public Ball ball; }
    public class BallHitCollectableCurrencyEvent { public Ball ball; public Collectable collectable; }
    public class BallHitCollectableBallEvent { public Ball ball; public Collectable collectable; }

    public class GameplayCameraDieAnimCompleteEvent { }
    public class GameplayCameraDieAnimMiddleReachedEvent { }
    public class BearHitGameplayCameraEvent { }
    public class BearAttackAnimStartJumpEvent0 { }
    public class BearAttackAnimStartJumpEvent1 { }
    /// <summary>
    /// Carries both the old and the new AI state, so listeners can react to specific transitions.
    /// </summary>
    public class BearStateChangedEvent { public Bear.AiState from, to; }

    public class ShopItemIconClickEvent { public ShopItemIcon icon; }
    public class BuyShopItemEvent { public string itemId; }
    public class EquipShopItemEvent { public string itemId; }

    public class EscapeKeyUpOrBackBtnClickEvent { }
    public class TutorialCompleteEvent { }
    public class LevelStartEvent { public int lvl; }
    public class LevelCompleteEvent { public int lvl; }
    public class LevelFailedEvent { public int lvl; }
    public class PlayerDieEvent { public int lvl; }
}
