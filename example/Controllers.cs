// The animator controller assets of the scenes: which parameters move which layer to which state, and the clip events.
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// A controller written as a function of the animator: each frame it reads the parameters,
    /// moves the layers between states (state paths are HashIds') and fires the clips' events.
    /// </summary>
    public class Controller : RuntimeAnimatorController
    {
        readonly Action<Animator, float> update;

        public Controller(string name, Action<Animator, float> update) { this.name = name; this.update = update; }

        public override void UpdateAnimator(Animator animator, float deltaTime) { update?.Invoke(animator, deltaTime); }

        static bool In(Animator a, int layer, string state) { return a.GetCurrentAnimatorStateInfo(layer).IsName(state); }
        static float Time(Animator a, int layer) { return a.GetCurrentAnimatorStateInfo(layer).normalizedTime; }

        static bool Take(Animator a, string trigger)
        {
            if (!a.GetBool(trigger)) return false;
            a.ResetTrigger(trigger);
            return true;
        }

        /// <summary>
        /// Repeats an event every period seconds while the layer stays in its state.
        /// </summary>
        static void Every(Animator a, int layer, float period, float dt, string message)
        {
            float t = Time(a, layer);
            if ((float)System.Math.Floor(t / period) != (float)System.Math.Floor((t - dt) / period)) a.SendMessage(message);
        }

        /// <summary>
        /// The player: layer 1 ("Upper Body") holds the weapons. Shoot fires FncFireBullet once,
        /// Shooting fires it every 0.1 s, Reload takes a second; a fist or bat swing is Bat.Punch, half a second.
        /// </summary>
        public static readonly Controller Player = new Controller("Player", (a, dt) =>
        {
            const string empty = "Upper Body.Empty", punch = "Upper Body.Bat.Punch";
            const string pistolOn = "Upper Body.Pistol.PistolOn", pistolIdle = "Upper Body.Pistol.PistolIdle",
                pistolAim = "Upper Body.Pistol.PistolAimStraight", pistolReload = "Upper Body.Pistol.PistolReload";
            const string rifleOn = "Upper Body.AssaultRifle.RifleOn", rifleIdle = "Upper Body.AssaultRifle.RifleIdle",
                rifleAim = "Upper Body.AssaultRifle.RifleAimStraight", rifleFire = "Upper Body.AssaultRifle.RifleFire",
                rifleReload = "Upper Body.AssaultRifle.RifleReload";
            if (a.GetCurrentAnimatorStateInfo(1).fullPathHash == Animator.StringToHash("")) a.Play(empty, 1);
            bool pistol = a.GetBool("EquipPistol"), rifle = a.GetBool("EquipRifle"), aim = a.GetBool("Aim");
            bool swinging = In(a, 1, "Bat.Punch");

            if (In(a, 1, "Empty") || In(a, 1, "Bat.Punch"))
            {
                if (pistol) a.Play(pistolOn, 1);
                else if (rifle) a.Play(rifleOn, 1);
                else if (In(a, 1, "Bat.Punch") && Time(a, 1) >= 0.5f) a.Play(empty, 1);
                else if (In(a, 1, "Empty") && Take(a, "Shoot")) a.Play(punch, 1);
            }
            else if (In(a, 1, "PistolOn") || In(a, 1, "PistolIdle") || In(a, 1, "PistolAimStraight") || In(a, 1, "PistolReload"))
            {
                if (!pistol) a.Play(rifle ? rifleOn : empty, 1);
                else if (In(a, 1, "PistolOn")) { if (Time(a, 1) >= 0.3f) a.Play(pistolIdle, 1); }
                else if (In(a, 1, "PistolReload")) { if (Time(a, 1) >= 1f) a.Play(aim ? pistolAim : pistolIdle, 1); }
                else if (Take(a, "Reload")) a.Play(pistolReload, 1);
                else
                {
                    if (aim != In(a, 1, "PistolAimStraight")) a.Play(aim ? pistolAim : pistolIdle, 1);
                    if (Take(a, "Shoot")) a.SendMessage("FncFireBullet");
                }
            }
            else
            {
                if (!rifle) a.Play(pistol ? pistolOn : empty, 1);
                else if (In(a, 1, "RifleOn")) { if (Time(a, 1) >= 0.3f) a.Play(rifleIdle, 1); }
                else if (In(a, 1, "RifleReload")) { if (Time(a, 1) >= 1f) a.Play(aim ? rifleAim : rifleIdle, 1); }
                else if (Take(a, "Reload")) a.Play(rifleReload, 1);
                else if (a.GetBool("Shooting"))
                {
                    if (!In(a, 1, "RifleFire")) { a.Play(rifleFire, 1); a.SendMessage("FncFireBullet"); }
                    else Every(a, 1, 0.1f, dt, "FncFireBullet");
                }
                else
                {
                    if (In(a, 1, "RifleFire") || aim != In(a, 1, "RifleAimStraight")) a.Play(aim ? rifleAim : rifleIdle, 1);
                    if (Take(a, "Shoot")) a.SendMessage("FncFireBullet");
                }
            }
            if (In(a, 1, "Bat.Punch") != swinging) Swing(a, !swinging);
        });

        /// <summary>
        /// The swing carries the fist and the bat into reach: their triggers touch only while layer 1 is in Bat.Punch.
        /// </summary>
        static void Swing(Animator a, bool on)
        {
            foreach (BatHandler melee in a.GetComponentsInChildren<BatHandler>(true)) melee.GetComponent<Collider>().enabled = on;
        }

        /// <summary>An enemy unit fires FncFireBullet every 0.2 s while aiming, until it is dead.</summary>
        public static readonly Controller Enemy = new Controller("Enemy", (a, dt) =>
        {
            a.ResetTrigger("Shoot");
            string state = a.GetBool("Dead") ? "Base Layer.Dead" : a.GetBool("Aim") ? "Base Layer.Aim" : "Base Layer.Idle";
            if (!In(a, 0, state)) a.Play(state, 0);
            else if (state == "Base Layer.Aim") Every(a, 0, 0.2f, dt, "FncFireBullet");
        });

        /// <summary>
        /// The bike rider: the mount clip ends with EventMountBikeEnd, the leave clip with EventLeaveBike.
        /// </summary>
        public static readonly Controller BikeRider = new Controller("BikeRider", (a, dt) =>
        {
            bool mounted = a.GetBool("MountBikeChoper") || a.GetBool("MountBikeHeavy");
            if (a.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("")) a.Play("Base Layer.Idle", 0);
            if (In(a, 0, "Idle") && mounted) a.Play("Base Layer.Mount", 0);
            else if (In(a, 0, "Mount") && Time(a, 0) >= 1f) { a.Play("Base Layer.Ride", 0); a.SendMessage("EventMountBikeEnd"); }
            else if (In(a, 0, "Ride") && !mounted) a.Play("Base Layer.Leave", 0);
            else if (In(a, 0, "Leave") && Time(a, 0) >= 1f) { a.Play("Base Layer.Idle", 0); a.SendMessage("EventLeaveBike"); }
        });

        /// <summary>Txt_PickedMoney's clip plays for a second and ends with EventStopAnim.</summary>
        public static readonly Controller PickedMoney = new Controller("PickedMoney", (a, dt) =>
        {
            if (!a.GetBool("AnimateMoney")) { if (!In(a, 0, "Idle")) a.Play("Base Layer.Idle", 0); return; }
            if (!In(a, 0, "Animate")) a.Play("Base Layer.Animate", 0);
            else if (Time(a, 0) >= 1f) a.SendMessage("EventStopAnim");
        });

        /// <summary>States and IK only: the driver's hands and the civilian rider.</summary>
        public static readonly Controller Plain = new Controller("Plain", null);
    }
}
