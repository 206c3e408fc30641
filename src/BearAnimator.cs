/*
 * Concrete bear animator component; all behaviour comes from its generic base.
 */
using DG.Tweening;
using Lanvinor;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [DisallowMultipleComponent]
    public sealed class BearAnimator : BearAnimator<BearAnimator> { }
}
