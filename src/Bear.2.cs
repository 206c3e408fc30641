/*
 * Runs the bear opponent as a state machine over AiState: the State property filters each request,
 * forwards it to the machine and raises a state-changed event when the state really changes.
 * Handlers named after each state (Idle_Enter, Taunt_Exit and so on) start animator triggers,
 * sounds, particles and tweens. Update moves IK effector and arm-mapping weights by a fixed step
 * each frame, toward what the current state and table side need. Public decision methods roll
 * random numbers against level settings to cover or uncover cups with the paws, taunt, go to a
 * table side, or lose the game after enough ball hits. The generic animator component passes
 * animation events back into the bear's handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanvinor;
using MonsterLove.StateMachine;
using RootMotion.FinalIK;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game
{
    [DisallowMultipleComponent]
    public sealed class Bear : Bear<Bear>
    {
        /// <summary>
        /// Filled in OnInit with descendants whose names start with "hat ". UpdateHat shows only
        /// the hat whose name matches the equipped shop item id.
        /// </summary>
        [DisableInEditorMode, ShowInInspector] public List<Transform> hats;

        /// <summary>
        /// Its ActiveCups count controls cup covering. Whenever fewer than two cups are active,
        /// both paws are released.
        /// </summary>
        [FindObjectOfType] private CupsHolder cupsHolder;

        public float switchTableSideTweenTime = 1;
        /// <summary>
        /// Holds the delayed call that retargets IK halfway through a table-side move. While it is
        /// non-null a switch is in progress. Both delayed callbacks and _Reset set it back to null.
        /// </summary>
        [DisableInEditorMode, ShowInInspector] private Tween switchTableSideChangeIkTargetsDelayHandler;
        private bool IsSwitchingTableSide => switchTableSideChangeIkTargetsDelayHandler != null;

        /// <summary>
        /// Turned on when the bear stands at a table side or attacks, and turned off on entering
        /// Idle.
        /// </summary>
        public List<Collider> armColliders = new List<Collider>();
        /// <summary>
        /// Changes only when the halfway callback in StandOnTableSide_Enter fires, and goes back to
        /// None on leaving that state. For the first half of a move it still reads None.
        /// </summary>
        [DisableInEditorMode, ShowInInspector] public TableSide TableSide { get; private set; } = TableSide.None;

        /// <summary>
        /// The R pair becomes the target of the right hand and shoulder effectors once the bear
        /// reaches the right side. The L pair does the same for the left side.
        /// </summary>
        [DisableInEditorMode, ShowInInspector, FindByName]
        private Transform bearShoulderIkTarget_R;

        [DisableInEditorMode, ShowInInspector, FindByName]
        private Transform bearHandIkTarget_R;

        [DisableInEditorMode, ShowInInspector, FindByName]
        private Transform bearShoulderIkTarget_L;

        [DisableInEditorMode, ShowInInspector, FindByName]
        private Transform bearHandIkTarget_L;

        public BearPaw pawL;
        public BearPaw pawR;
        private List<BearPaw> paws;
        [DisableInEditorMode, GetComponentInChildren] public FBBIKHeadEffector ikHeadEffector;
        /// <summary>
        /// Counts ball hits while the bear is at a table side. It is zeroed on entering
        /// StandOnTableSide and in _Reset, then compared with Settings.attackIfWasHitByBallTimes.
        /// </summary>
        [DisableInEditorMode] public int hitByBallCounter;

        /// <summary>
        /// A hit tweens the head weight up to this value over hitByBallWeightTweenTime, then back
        /// down in a yoyo loop. With the defaults the head jolt takes 0.4 s in total.
        /// </summary>
        public float hitByBallIkHeadEffectorTargetWeight = 0.025f;
        public float hitByBallWeightTweenTime = 0.2f;
        public ParticleSystem hitPs;
        public ParticleSystem emojiAngry;
        public ParticleSystem emojiDisappointed;

        [DisableInEditorMode, GetComponentInChildren]
        public FullBodyBipedIK ik;

        [DisableInEditorMode, GetComponentInChildren]
        public BearAnimator animator;

        /// <summary>
        /// The step added to or taken from IK weights on every Update. At 0.01, a weight needs 100
        /// frames to go from 0 to 1.
        /// </summary>
        [TooltipAttribute("сглаживание смени весов ик, чтобы не дергался медведь")]
        public float ikWeightsDeltaPerFrame = 0.01f;

        /// <summary>
        /// Damp time passed to Animator.SetFloat, so a change in drunk level blends in over about
        /// this many seconds.
        /// </summary>
        public float animatorFloatsDumpTime = 0.5f;

        /// <summary>
        /// Set from Settings when Taunt ends, and counted down only in Idle_Update. A Taunt request
        /// is dropped while it is above zero. Counting stops once it reaches -1 or less.
        /// disapproveCooldown works the same way for Disapprove.
        /// </summary>
        [DisableInEditorMode, ShowInInspector] private float tauntCooldown;
        [DisableInEditorMode, ShowInInspector] private float disapproveCooldown;
        public BearTweenable tweenable;

        private bool fuckingHackApplied;


        /// <summary>
        /// Both settings are read through the global instances on every access and are never
        /// cached.
        /// </summary>
        public P.BearSettings Settings => P.I.bear;
        public P.LevelSetting LvlSetting => G.I.currLevelSetting;

        /// <summary>
        /// Any argument other than pawR, null included, gives back pawR.
        /// </summary>
        public BearPaw GetAnotherPaw(BearPaw paw) => paw == pawR ? pawL : pawR;

        /// <summary>
        /// Starts from a random paw so neither side is favoured, and falls back to the other paw.
        /// Returns null when neither paw has a target. For example, if the random pick is pawL with
        /// no target and pawR has one, pawR is returned.
        /// </summary>
        public BearPaw GetAnyPawWithTarget()
        {
            var rndPaw = IEnumerableE.Random(paws);
            var anotherPaw = GetAnotherPaw(rndPaw);
            return rndPaw.HasSomeTarget ? rndPaw : anotherPaw.HasSomeTarget ? anotherPaw : null;
        }

        /// <summary>
        /// Returns the random paw if it is free, otherwise the other paw if that one is free,
        /// otherwise null.
        /// </summary>
        public BearPaw GetAnyPawWithoutTarget()
        {
            var rndPaw = IEnumerableE.Random(paws);
            var anotherPaw = GetAnotherPaw(rndPaw);
            return rndPaw.HasSomeTarget ? anotherPaw.HasSomeTarget ? null : anotherPaw : rndPaw;
        }

        private BearDrunkLevel drunkLevel;

        /// <summary>
        /// The setter stores the value, then clamps it to Sober..VeryDrunk by assigning through the
        /// property again. The second pass is already in range, so the recursion ends there.
        /// </summary>
        [DisableInEditorMode, ShowInInspector]
        public BearDrunkLevel DrunkLevel
        {
            get { return drunkLevel; }
            set
            {
                drunkLevel = value;
                if (drunkLevel > BearDrunkLevel.VeryDrunk)
                    DrunkLevel = BearDrunkLevel.VeryDrunk;
                else if (drunkLevel < BearDrunkLevel.Sober) DrunkLevel = BearDrunkLevel.Sober;
            }
        }

        /// <summary>
        /// Each value maps by name to the _Enter, _Update, _LateUpdate and _Exit handlers below.
        /// None turns the animator off, and MainMenu plays a dance.
        /// </summary>
        public enum AiState
        {
            None,
            Idle,
            Taunt,
            Disapprove,
            Attack,
            StandOnTableSide,
            MainMenu
        }

        StateMachine<AiState> fsm;

        /// <summary>
        /// Stores the requested target before ChangeState runs. This lets the delayed callback in
        /// StandOnTableSide_Exit check whether the bear is heading into Idle.
        /// </summary>
        [DisableInEditorMode, DisableInPlayMode, ShowInInspector]
        private AiState nextState;

        /// <summary>
        /// The machine is created lazily, and only once the component is initialized or
        /// initializing. Before that, and outside play mode, the getter reports None and the setter
        /// ignores the request.
        /// </summary>
        [DisableInEditorMode, ShowInInspector]
        public AiState State
        {
            get
            {
                if (!Application.isPlaying) return AiState.None;
                if (fsm == null)
                {
                    if (Initialized || IsInitializing)
                        fsm = StateMachine<AiState>.Initialize(this);
                    else
                        return AiState.None;
                }

                return fsm.State;
            }
            set
            {
                if (!Application.isPlaying) return;
                if (fsm == null)
                {
                    if (Initialized || IsInitializing)
                        fsm = StateMachine<AiState>.Initialize(this);
                    else
                        return;
                }

                // A Taunt or Disapprove request is silently ignored while its cooldown is running
                // or while the bear stands at a table side.
                if (value == AiState.Taunt)
                {
                    if (tauntCooldown > 0) return;
                    var currState = fsm.State;
                    if (currState == AiState.StandOnTableSide) return;
                }

                if (value == AiState.Disapprove)
                {
                    if (disapproveCooldown > 0) return;
                    var currState = fsm.State;
                    if (currState == AiState.StandOnTableSide) return;
                }

                // The previous state is captured before ChangeState. The event fires only if the
                // state differs, but ChangeState is called even when it does not.
                var from = fsm.State;
                nextState = value;
                fsm.ChangeState(value);
                if (value != from)
                    this.AddEvent(new BearStateChangedEvent {from = from, to = nextState});
            }
        }

        protected override void OnInit()
        {
            // GetAnyPawWithTarget and GetAnyPawWithoutTarget pick from this list at random.
            paws = new List<BearPaw> {pawL, pawR};
            hats = transform.FindDeepChildrenStartsWith("hat ", true);
        }

        /// <summary>
        /// Zeroes every hand and shoulder effector weight, both arm mappings and the head weight.
        /// It then goes through None into Idle, so None's handlers and Idle_Enter both run.
        /// </summary>
        public void _Reset()
        {
            ik.solver.rightHandEffector.positionWeight = 0;
            ik.solver.rightHandEffector.rotationWeight = 0;
            ik.solver.leftHandEffector.positionWeight = 0;
            ik.solver.leftHandEffector.rotationWeight = 0;
            ik.solver.rightShoulderEffector.positionWeight = 0;
            ik.solver.rightShoulderEffector.rotationWeight = 0;
            ik.solver.leftShoulderEffector.positionWeight = 0;
            ik.solver.leftShoulderEffector.rotationWeight = 0;
            ik.solver.leftArmMapping.weight = 0;
            ik.solver.rightArmMapping.weight = 0;
            ikHeadEffector.positionWeight = 0;
            hitByBallCounter = 0;
            // If the bear was at a table side, its exit handler schedules a delayed retarget here.
            // The kill below removes that call.
            State = AiState.None;

            // The pending delayed IK retarget is killed before the handle is dropped, which makes
            // IsSwitchingTableSide false at once.
            DOTween.Kill(switchTableSideChangeIkTargetsDelayHandler);
            switchTableSideChangeIkTargetsDelayHandler = null;
            DOTween.Kill(tweenable);

            tweenable._Reset();

            animator.transform.ResetLocalPosRot();
            animator.animator.Play("Idle");
            // Idle is entered only after the switch handle is cleared, so Idle_Enter sets the paw
            // transforms as hand targets right away.
            State = AiState.Idle;
            // Written to the field directly. Sober is already inside the clamp range.
            drunkLevel = BearDrunkLevel.Sober;
            tauntCooldown = 0;
            disapproveCooldown = 0;
            emojiDisappointed.StopAndClear();
            emojiAngry.StopAndClear();
        }

        [DisableInEditorMode, ButtonAttribute]
        public void UpdateHat()
        {
            // Hides every hat whose name does not match the equipped id. If no hat matches, none
            // is shown.
            foreach (var hat in hats)
                hat.SetGOActive(hat.name == C.I.saveM.save.equippedShopItemId.Value);
        }
        
        /// <summary>
        /// Going back to Idle runs Taunt_Exit, which starts the taunt cooldown. OnDisapproveAnimEnd
        /// does the same for Disapprove.
        /// </summary>
        public void OnTauntAnimEnd()
        {
            State = AiState.Idle;
        }

        public void OnDisapproveAnimEnd()
        {
            State = AiState.Idle;
        }

        public void OnAttackAnimEnd()
        {
        }

        public void OnAttackAnimStartJump0()
        {
            this.AddEvent(new BearAttackAnimStartJumpEvent0());
        }

        /// <summary>
        /// Besides raising its event, the second jump frame starts the tween-assisted jump and
        /// plays the attack sound.
        /// </summary>
        public void OnAttackAnimStartJump1()
        {
            this.AddEvent(new BearAttackAnimStartJumpEvent1());
            tweenable.AssistJump();
            AudioController.Play("bear attack");
        }

        /// <summary>
        /// Each dance has an equal chance. IK position weight is zeroed so the dance plays without
        /// IK pulling the arms.
        /// </summary>
        private void MainMenu_Enter()
        {
            animator.enabled = true;
            ReleasePawsTargets();

            ik.solver.IKPositionWeight = 0;
            ikHeadEffector.positionWeight = 0;
            animator.animator.Play(UnityEngine.Random.value > 0.5f ? "Dance 0" : "Dance 1");
        }

        void MainMenu_Exit()
        {
        }

        /// <summary>
        /// Disabling BearAnimator also turns off the Unity Animator through its OnDisable.
        /// None_Exit switches both back on.
        /// </summary>
        private void None_Enter()
        {
            animator.enabled = false;
            ReleasePawsTargets();
            ik.solver.IKPositionWeight = 0;
            ikHeadEffector.positionWeight = 0;
        }

        private void None_Exit()
        {
            animator.enabled = true;
        }

        void Idle_Enter()
        {
            armColliders.ForEach(i => i.SetGOActiveFalse());
            // While a table-side switch is still pending, the StandOnTableSide_Exit callback sets
            // the paw targets instead, once it sees nextState is Idle.
            if (!IsSwitchingTableSide)
            {
                ik.solver.rightHandEffector.target = pawR.transform;
                ik.solver.leftHandEffector.target = pawL.transform;
            }

            ikHeadEffector.positionWeight = 0;
        }

        void Idle_Update()
        {
            UpdateAnimatorFloats();
            if (tauntCooldown > -1) tauntCooldown -= Time.deltaTime;
            if (disapproveCooldown > -1) disapproveCooldown -= Time.deltaTime;
            // Checked every frame, so paws let go as soon as fewer than two cups remain.
            if (cupsHolder.ActiveCups.Count < 2)
            {
                ReleasePawsTargets();
            }
        }

        void Idle_LateUpdate()
        {
            // Puts the animator transform back at its local origin and rotation on every late
            // update while the bear is idle.
            animator.transform.ResetLocalPosRot();
        }

        void Idle_Exit()
        {
            ReleasePawsTargets();
        }

        private void UpdateAnimatorFloats()
        {
            // The enum's underlying value is sent as the float, so each drunk level is one whole
            // step in the blend.
            animator.animator.SetFloat("drunkLevel", (float) drunkLevel, animatorFloatsDumpTime,
                Time.deltaTime);
        }

        private void Taunt_Enter()
        {
            emojiDisappointed.Play();
            animator.animator.SetTrigger("Taunt");
            AudioController.Play("bear angry");
        }

        private void Taunt_Exit()
        {
            // The cooldown begins when the taunt ends, so its length counts from the end of the
            // animation.
            tauntCooldown = Settings.tauntCooldown;
        }

        void Disapprove_Enter()
        {
            animator.animator.SetTrigger("Disapprove");
            AudioController.Play("bear disapprove");
        }

        void Disapprove_Exit()
        {
            disapproveCooldown = Settings.disapproveCooldown;
        }

        /// <summary>
        /// Picks a side with even odds and tweens the body there over switchTableSideTweenTime.
        /// Halfway through, TableSide is set and that side's hand and shoulder effectors are
        /// retargeted. With the default 1 s, this happens at 0.5 s. Until then, Update fades out
        /// all hand and shoulder weights.
        /// </summary>
        void StandOnTableSide_Enter()
        {
            hitByBallCounter = 0;
            armColliders.ForEach(i => i.SetGOActiveTrue());

            TableSide side = UnityEngine.Random.value > 0.5 ? TableSide.L : TableSide.R;
            tweenable.GoToTableSide(side,switchTableSideTweenTime);
            switchTableSideChangeIkTargetsDelayHandler = DOVirtual.DelayedCall(switchTableSideTweenTime / 2, () =>
            {
                TableSide = side;
                if (TableSide == TableSide.R)
                {
                    ik.solver.rightHandEffector.target = bearHandIkTarget_R;
                    ik.solver.rightShoulderEffector.target = bearShoulderIkTarget_R;
                }
                else if (TableSide == TableSide.L)
                {
                    ik.solver.leftHandEffector.target = bearHandIkTarget_L;
                    ik.solver.leftShoulderEffector.target = bearShoulderIkTarget_L;
                }

                switchTableSideChangeIkTargetsDelayHandler = null;
            });
            AudioController.Play("bear to go table side");
        }

        void StandOnTableSide_Update()
        {
            UpdateAnimatorFloats();
        }

        void StandOnTableSide_Exit()
        {
            // The old TableSide is passed before it is reset below, so the tween knows which side
            // to return from.
            tweenable.GoBackToIdle(TableSide,switchTableSideTweenTime);
            // Kills any halfway callback from the enter handler that has not fired yet, so it
            // cannot set TableSide after the bear leaves.
            DOTween.Kill(switchTableSideChangeIkTargetsDelayHandler);
            switchTableSideChangeIkTargetsDelayHandler = DOVirtual.DelayedCall(switchTableSideTweenTime / 2,
                () =>
                {
                    switchTableSideChangeIkTargetsDelayHandler = null;
                    ik.solver.rightHandEffector.target = null;
                    ik.solver.rightShoulderEffector.target = null;
                    ik.solver.leftHandEffector.target = null;
                    ik.solver.leftShoulderEffector.target = null;
                    // Paw targets come back only when the bear is going to Idle. For any other
                    // next state, the hands are left without targets.
                    if (nextState == AiState.Idle)
                    {
                        ik.solver.rightHandEffector.target = pawR.transform;
                        ik.solver.leftHandEffector.target = pawL.transform;
                    }
                });
            AudioController.Play("bear to go table side");
            TableSide = TableSide.None;
        }

        /// <summary>
        /// Swaps the disappointed emoji for the angry one, turns on the arm colliders and starts
        /// the jump. Meanwhile Update fades the overall IK position weight.
        /// </summary>
        void Attack_Enter()
        {
            emojiDisappointed.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            emojiAngry.Play();
            armColliders.ForEach(i => i.SetGOActiveTrue());
            animator.animator.SetTrigger("Attack");
            tweenable.PrepareToJump();
        }

        /// <summary>
        /// Always 1, so it leaves the level chances unchanged.
        /// </summary>
        float CupCoverChangeMultFromDrunkness => 1;

        /// <summary>
        /// Works only in Idle with at least two active cups and a free paw. The first paw moves
        /// when the roll is at or under its chance. For example, with a chance of 0.3, a roll of
        /// 0.2 goes ahead and 0.5 returns. A second roll against bearPawPatrolChance chooses patrol
        /// targets or a static target.
        /// </summary>
        void DecideIfWantsToCoverSomeCup()
        {
            if (State != AiState.Idle) return;
            
            if (cupsHolder.ActiveCups.Count < 2)
            {
                return;
            }


            BearPaw rndPaw = GetAnyPawWithoutTarget();
            if (!rndPaw) return;

            if (UnityEngine.Random.value
                > LvlSetting.bearCoverCupWithFirstPawChance * CupCoverChangeMultFromDrunkness) return;
            if (UnityEngine.Random.value < LvlSetting.bearPawPatrolChance)
                rndPaw.FindAndSetPatrolTargets();
            else rndPaw.FindAndSetStaticTarget();

            rndPaw.ReachTargets();
            // The second paw moves when the roll is under its chance, as the first does.
            if (UnityEngine.Random.value
                < LvlSetting.bearCoverCupWithSecondPawChance * CupCoverChangeMultFromDrunkness)
            {
                // The other paw is given targets whether or not it already has some.
                BearPaw anotherPaw = GetAnotherPaw(rndPaw);
                if (UnityEngine.Random.value < LvlSetting.bearPawPatrolChance)
                    anotherPaw.FindAndSetPatrolTargets();
                else anotherPaw.FindAndSetStaticTarget();
                anotherPaw.ReachTargets();
            }
        }

        /// <summary>
        /// One roll against bearUncoverCupChance frees a paw that has a target. The other paw is
        /// freed only if it also has a target and a second roll passes.
        /// </summary>
        void DecideIfWantsToUncoverSomeCup()
        {
            if (State != AiState.Idle) return;
            
            BearPaw rndPaw = GetAnyPawWithTarget();
            if (rndPaw && UnityEngine.Random.value < LvlSetting.bearUncoverCupChance)
            {
                rndPaw.ReleaseTargets();
                BearPaw anotherPaw = GetAnotherPaw(rndPaw);
                if (anotherPaw && anotherPaw.HasSomeTarget
                               && UnityEngine.Random.value < LvlSetting.bearUncoverCupChance)
                {
                    anotherPaw.ReleaseTargets();
                }
            }
        }

        [DisableInEditorMode, ButtonAttribute]
        public void ReleasePawsTargets()
        {
            pawL.ReleaseTargets();
            pawR.ReleaseTargets();
        }

        [DisableInEditorMode, ButtonAttribute]
        public void DecideToCoverOrUncoverCups()
        {
            // The release check runs before the Idle check, so paws are let go in any state once
            // fewer than two cups are active.
            if (cupsHolder.ActiveCups.Count < 2)
            {
                ReleasePawsTargets();
                return;
            }

            if (State != AiState.Idle) return;
            
            // A coin flip decides whether to try uncovering or covering on this call.
            if (UnityEngine.Random.value > 0.5)
                DecideIfWantsToUncoverSomeCup();
            else
                DecideIfWantsToCoverSomeCup();
        }

        [DisableInEditorMode, ButtonAttribute]
        public void DecideAfterBallSpawned()
        {
            if (State != AiState.Idle) return;
            // Asks for a taunt when at most one ball is left and a ball has already been missed
            // this level. The State setter may still reject it because of cooldown.
            if (G.I.balls.Value <= 1 && G.I.missedBallsInCurrLvl > 0)
            {
                State = AiState.Taunt;
            }
        }

        [DisableInEditorMode, ButtonAttribute]
        public void DecideAfterAllCupsCleared()
        {
            // At a table side, clearing all cups sends the bear back to Idle. Otherwise the bear
            // goes to the table side every Nth level, where N is gotoTableSideEveryXLevels. For
            // example, with N = 3 that is levels 3, 6 and 9. Level 0 never counts.
            if (State == AiState.StandOnTableSide)
            {
                State = AiState.Idle;
            }
            else
            {
                ReleasePawsTargets();
                int level = C.I.saveM.save.level.Value;
                if (level > 0 && level % Settings.gotoTableSideEveryXLevels == 0)
                {
                    State = AiState.StandOnTableSide;
                    DrunkLevel = BearDrunkLevel.Sober;
                }
            }
        }

        [DisableInEditorMode, ButtonAttribute]
        public void DecideAfterBallHit(Collider colliderThatIsHit)
        {
            // Only hits taken while standing at a table side count.
            if (State != AiState.StandOnTableSide) return;
            
            {
                // Any running head tween is killed and the weight restarted from 0, so rapid hits
                // restart the jolt instead of stacking.
                ikHeadEffector.DOKill();
                hitPs.Play();
                ikHeadEffector.positionWeight = 0;
                DOTween.To(() => ikHeadEffector.positionWeight, value => ikHeadEffector.positionWeight = value,
                        hitByBallIkHeadEffectorTargetWeight,
                        hitByBallWeightTweenTime)
                    .SetTarget(ikHeadEffector)
                    .SetLoops(2, LoopType.Yoyo);
                hitByBallCounter++;
                // For example, with a threshold of 3, the third hit calls LooseGame, while the
                // first two only show the emoji and play the sound.
                if (hitByBallCounter >= Settings.attackIfWasHitByBallTimes)
                {
                    FindObjectOfType<GameManager>().LooseGame();
                }
                else
                {
                    emojiDisappointed.Play();
                    AudioController.Play("bear angry");
                }
            }
        }

        /// <summary>
        /// Idle fades the shoulders out. While a switch is pending it also fades the hands.
        /// Otherwise it fades in the hands, the overall position weight and both arm mappings.
        /// Taunt and Disapprove fade only the right hand, and Attack fades the overall position
        /// weight. At a table side, all hand and shoulder weights fade during a switch. After that,
        /// the reached side's hand, shoulder and arm mapping rise while the opposite arm mapping
        /// falls.
        /// </summary>
        void Update()
        {
            if (State == AiState.Idle)
            {
                ik.solver.rightShoulderEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                ik.solver.leftShoulderEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);

                if (IsSwitchingTableSide)
                {
                    ik.solver.rightHandEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                    ik.solver.leftHandEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                }
                else
                {
                    ik.solver.rightHandEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);
                    ik.solver.leftHandEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);

                    ik.solver.AddPosWeight(ikWeightsDeltaPerFrame);

                    ik.solver.leftArmMapping.AddWeight(ikWeightsDeltaPerFrame);
                    ik.solver.rightArmMapping.AddWeight(ikWeightsDeltaPerFrame);
                }
            }
            else if (State == AiState.Taunt || State == AiState.Disapprove)
            {
                ik.solver.rightHandEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
            }
            else if (State == AiState.Attack)
            {
                ik.solver.AddPosWeight(-ikWeightsDeltaPerFrame);
            }

            if (State == AiState.StandOnTableSide)
            {
                if (IsSwitchingTableSide)
                {
                    ik.solver.rightHandEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                    ik.solver.rightShoulderEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                    ik.solver.leftHandEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                    ik.solver.leftShoulderEffector.AddPosRotWeights(-ikWeightsDeltaPerFrame);
                }
                else if (TableSide == TableSide.R)
                {
                    ik.solver.rightHandEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);
                    ik.solver.rightShoulderEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);
                    ik.solver.rightArmMapping.AddWeight(ikWeightsDeltaPerFrame);
                    ik.solver.leftArmMapping.AddWeight(-ikWeightsDeltaPerFrame);
                }
                else if (TableSide == TableSide.L)
                {
                    ik.solver.leftHandEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);
                    ik.solver.leftShoulderEffector.AddPosRotWeights(ikWeightsDeltaPerFrame);
                    ik.solver.leftArmMapping.AddWeight(ikWeightsDeltaPerFrame);
                    ik.solver.rightArmMapping.AddWeight(-ikWeightsDeltaPerFrame);
                }
            }
        }
    }

    /// <summary>
    /// Passes animation events on to the parent Bear. Its enable and disable hooks also switch the
    /// Unity Animator on and off.
    /// </summary>
    public class BearAnimator<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        [DisableInEditorMode, GetComponentInParent]
        public Bear bear;

        public Animator animator;

        protected override void OnInit()
        {
        }
        
        /// <summary>
        /// These private methods are not called from this code. Unity animation events find them by
        /// name on this GameObject.
        /// </summary>
        private void OnTauntAnimEnd()
        {
            bear.OnTauntAnimEnd();
        }

        private void OnDisapproveAnimEnd()
        {
            bear.OnDisapproveAnimEnd();
        }

        private void OnAttackAnimEnd()
        {
            bear.OnAttackAnimEnd();
        }

        private void OnAttackAnimStartJump0()
        {
            bear.OnAttackAnimStartJump0();
        }

        private void OnAttackAnimStartJump1()
        {
            bear.OnAttackAnimStartJump1();
        }

        /// <summary>
        /// The Animator follows this component's enabled flag, which is how None_Enter and
        /// None_Exit stop and restart animation.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            animator.enabled = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            animator.enabled = false;
        }
    }
}
