/*
 * Static publish-subscribe bus keyed by event type, followed by the event classes the framework
 * publishes. Components register with AddHandler, tagging each handler with themselves as owner.
 * AddEvent looks up e.GetType(), so a handler registered for a base class or interface never
 * receives events of derived types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lanvinor
{
    /// <summary>
    /// Synchronous event bus: an event goes at once to the handlers of its exact type, in the order
    /// they were added; handlers whose owner is destroyed are dropped.
    /// </summary>
    public static class LanvinorEvents
    {
        static readonly Dictionary<Type, List<(Object owner, Action<object> handler)>> handlers = new Dictionary<Type, List<(Object, Action<object>)>>();

        public static void AddHandler<T>(this Component owner, Action<T> handler)
        {
            if (!handlers.TryGetValue(typeof(T), out var list))
                handlers[typeof(T)] = list = new List<(Object, Action<object>)>();
            // Wraps the typed handler in a cast from object so handlers of different T share one
            // list type; adding the same handler twice makes it run twice per event.
            list.Add((owner, e => handler((T)e)));
        }

        public static void AddEvent<T>(this object sender, T e)
        {
            // The lookup uses the runtime type, not T, so an event passed through an object-typed
            // variable still reaches its handlers; a null e throws here.
            if (!handlers.TryGetValue(e.GetType(), out var list))
                return;
            // owner == null uses the engine's equality, so handlers of destroyed components are
            // pruned here, at publish time.
            list.RemoveAll(h => h.owner == null);
            // Iterates a copy so handlers may subscribe during dispatch; handlers added that way
            // first run on the next publish. The owner check skips any owner that reads as
            // destroyed by the time its turn comes.
            foreach (var h in list.ToArray())
            {
                if (h.owner != null)
                    h.handler(e);
            }
        }

        public static void AddEvent<T>(this object sender) where T : new()
        {
            // Shorthand for events with no data, e.g. this.AddEvent<SaveAppliedEvent>().
            sender.AddEvent(new T());
        }
    }

    public class SaveAppliedEvent
    {
    }

    public class ScreenTransitionStartEvent
    {
        public string from, to;
    }

    public class ScreenTransitionObscuredEvent
    {
        public string from, to;
    }

    public class ScreenTransitionEndEvent
    {
        public string from, to;
    }

    public class AchievementProgressedEvent
    {
        public string id;
    }

    public class AchievementUnlockedEvent
    {
        public string id;
    }

    public class IapReceiveStoreProductsEvent
    {
    }

    public class IapPurchaseSuccessEvent
    {
        public string id;
    }

    public class IapPurchaseErrorEvent
    {
        public string id;
    }

    public class RestorePurchasesCompleteEvent
    {
    }

    public class RestorePurchasesFailedEvent
    {
    }

    public class RewardedAdCompleteEvent
    {
        public string id;
    }

    public class ErrorShownEvent
    {
        public string message;
    }

    public class AppStoreRateAgreeEvent
    {
    }

    public class AppStoreRatePostponeEvent
    {
    }

    public class AppStoreRateRefuseEvent
    {
    }

    public class AppStoreRateEmailFeedbackEvent
    {
    }
}
