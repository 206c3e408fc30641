/*
 * Binds Lanvinor.TimeManager to this class, adding no members of its own.
 */
using Game;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using Lanvinor;
using Sirenix.OdinInspector;

namespace Game
{
    public class TimeManager : Lanvinor.TimeManager<TimeManager>
    {
    }
}
