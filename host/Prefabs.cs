// The host's part of the Unity player: the prefabs the game loads or places, with what their inspectors
// would hold, and the Animator controllers their clips would make.
using UnityEngine;

/// <summary>
/// Registers the game's prefabs through SceneBuilder.Prefab, filling in components, child objects,
/// colliders and Animator controllers in code. Register's order matters: the effects, shell,
/// grenade, projectile and head are made first and passed into the guns, hero and zombies that hold
/// them. Child is public, and Menu reaches it through using static.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Filled in Register, keyed by the names of ZombieEFX's GameObject fields, and read in Zombie
    /// when a zombie's effects are assigned; it must be filled before the first Zombie call.
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<string, GameObject> zombieEffects = new System.Collections.Generic.Dictionary<string, GameObject>();

    public static void Register()
    {
        // One explosion effect is shared by the grenade and the thrower's projectile.
        var fx = Effect("Effects/Explosion");
        foreach (var field in typeof(ZombieEFX).GetFields())
            if (field.FieldType == typeof(GameObject)) zombieEffects[field.Name] = Effect("Effects/Zombie" + field.Name);
        // The bullet is a trigger sphere of radius 0.1.
        var bullet = SceneBuilder.Prefab<Bullet>("Weapons/Bullet", b => Trigger(b.gameObject.AddComponent<SphereCollider>(), 0.1f));
        var shell = SceneBuilder.Prefab<ShellSound>("Weapons/Shell", s =>
        {
            s.gameObject.AddComponent<Rigidbody>();
            // The shell has a solid box of 0.05 by 0.05 by 0.1, so its Rigidbody has a shape to
            // collide with.
            s.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.1f);
            s.audioShell = new AudioClip("SFX_Shell");
        });
        // All five guns share the one shell prefab; the type argument picks the weapon component.
        Gun<RngWpnGeneralBox1>("Weapons/M1911", shell.gameObject);
        Gun<RngWpnGeneralBox1>("Weapons/MP5", shell.gameObject);
        Gun<RngWpnGeneralBox2>("Weapons/AK47", shell.gameObject);
        Gun<RngWpnGeneralTube>("Weapons/M870", shell.gameObject);
        Gun<RngWpnGeneralBox2>("Weapons/AWP", shell.gameObject);
        var grenade = SceneBuilder.Prefab<Grenade>("Weapons/Grenade", g =>
        {
            g.gameObject.AddComponent<Rigidbody>();
            g.gameObject.AddComponent<SphereCollider>().radius = 0.15f;
            // The grenade has a solid sphere of radius 0.15 on itself and a trigger sphere of
            // radius 3 on its ExplosionCollider child.
            g.goExplosionCollider = Trigger(Child(g, "ExplosionCollider").AddComponent<SphereCollider>(), 3f).gameObject;
            g.prefabExplosionEFX = fx;
            g.explosion = new AudioClip("SFX_Explosion");
        });
        // Hero must come after the grenade, whose GameObject the hero's throw skill keeps.
        Hero(grenade.gameObject);
        SceneBuilder.Prefab<PropItem>("Props/PropItem", p =>
        {
            p.gameObject.AddComponent<Rigidbody>();
            p.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
            // Two spheres on one object: the solid one of radius 0.2 and a trigger of radius 0.6.
            Trigger(p.gameObject.AddComponent<SphereCollider>(), 0.6f);
        });

        var projectile = SceneBuilder.Prefab<ThrowerProjectile>("Zombies/ThrowerProjectile", t =>
        {
            t.gameObject.AddComponent<Rigidbody>();
            t.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
            var attack = Child(t, "Attack").AddComponent<ThrowerProjectileAttack>();
            // The Attack child points back to its projectile through tp and has its own trigger of
            // radius 0.4.
            attack.tp = t;
            Trigger(attack.gameObject.AddComponent<SphereCollider>(), 0.4f);
            t.prefabExplosion = fx;
            t.prefabDangerZone = Effect("Effects/DangerZone");
        });
        var head = SceneBuilder.Prefab<BoomerHead>("Zombies/BoomerHead", b =>
        {
            // The head keeps its Rigidbody in _r. Besides its solid sphere it has a trigger of
            // radius 0.3 on itself and one of radius 2 on its Splash child.
            b._r = b.gameObject.AddComponent<Rigidbody>();
            b.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
            Trigger(b.gameObject.AddComponent<SphereCollider>(), 0.3f);
            b.goColliderSplash = Trigger(Child(b, "Splash").AddComponent<SphereCollider>(), 2f).gameObject;
        });
        // Each zombie gets a velocity, an attack value and its skills; for example, the Biter has
        // velocity 1.3 and attack 5, the Boomer 0.8 and 40.
        Zombie<ZombieAIWalker, ZombieSound>("Zombies/Walker", GameEnums.eZombieWalker, 1f, 10, z => Attack<SkillZombieAttack>(z, "Worker_Attack1"));
        Zombie<ZombieAIWalker, ZombieSound>("Zombies/Biter", GameEnums.eZombieBiter, 1.3f, 5, z => Attack<SkillBiterGrappleTry>(z, "Worker_Attack1"));
        // The boomer's explosion skill gets a reach of 2.5 instead of the default 1.4, and it
        // holds the head prefab built above.
        Zombie<ZombieAIWalker, ZombieSoundBoomer>("Zombies/Boomer", GameEnums.eZombieBoomer, 0.8f, 40, z => Attack<SkillBoomerExplosion>(z, "Worker_Attack1", 2.5f).prefabBoomerHead = head.gameObject);
        Zombie<ZombieAIThrower, ZombieSound>("Zombies/Thrower", GameEnums.eZombieThrower, 0.8f, 10, z =>
        {
            Attack<SkillZombieAttack>(z, "Thrower_Attack1");
            // The thrower's second skill is a plain SkillCommand with no collider. The cast below
            // holds because TAI is ZombieAIThrower, so z.ai was added as that type.
            Child(z.skillCommander, "Thrower_Attack2").AddComponent<SkillCommand>();
            ((ZombieAIThrower)z.ai).prefabThrowerProjectile = projectile.gameObject;
        });
    }

    // A zombie's controller: it turns to the hero when idle, walks up to it and attacks in reach; a hit
    // knocks it back; a thrower keeps its distance and throws; a biter holds the hero while grappling.
    static RuntimeAnimatorController ZombieController(bool thrower)
    {
        // Transitions are keyed on IsFaceToHero and DistanceToHero. Less and Greater are strict,
        // so a walker at exactly 1.2 stays idle, neither attacking nor walking.
        var c = new RuntimeAnimatorController("Zombie");
        var idle = c.AddState("Idle", 1f);
        var walk = c.AddState("Walk", 1f);
        var attack = c.AddState("Attack", 1f, false);
        idle.AddTransition(attack).AddCondition(AnimatorConditionMode.If, 0, "IsFaceToHero").AddCondition(AnimatorConditionMode.Less, 1.2f, "DistanceToHero");
        // For a thrower, walking starts beyond 8 and stops under 7, so between 7 and 8 it keeps
        // the state it is in.
        idle.AddTransition(walk).AddCondition(AnimatorConditionMode.If, 0, "IsFaceToHero").AddCondition(AnimatorConditionMode.Greater, thrower ? 8f : 1.2f, "DistanceToHero");
        walk.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0, "IsFaceToHero");
        walk.AddTransition(idle).AddCondition(AnimatorConditionMode.Less, thrower ? 7f : 1.2f, "DistanceToHero");
        attack.AddTransition(idle, true);
        if (thrower)
        {
            var toss = c.AddState("Throw", 1.2f, false);
            // Thrower bands from idle while facing the hero: under 1.2 it attacks, from 1.2 to 3
            // it walks backward, from 3 to 8 it throws, and over 8 it walks. For example, at
            // distance 5 it throws, and backing off ends only past 4.
            idle.AddTransition(toss).AddCondition(AnimatorConditionMode.If, 0, "IsFaceToHero").AddCondition(AnimatorConditionMode.Less, 8f, "DistanceToHero").AddCondition(AnimatorConditionMode.Greater, 3f, "DistanceToHero");
            toss.AddTransition(idle, true);
            var back = c.AddState("WalkBackward", 1f);
            idle.AddTransition(back).AddCondition(AnimatorConditionMode.If, 0, "IsFaceToHero").AddCondition(AnimatorConditionMode.Less, 3f, "DistanceToHero").AddCondition(AnimatorConditionMode.Greater, 1.2f, "DistanceToHero");
            back.AddTransition(idle).AddCondition(AnimatorConditionMode.Greater, 4f, "DistanceToHero");
        }
        var grapple = c.AddState("Grapple", 1f);
        var grab = c.AddAnyStateTransition(grapple).AddCondition(AnimatorConditionMode.If, 0, "IsGrapple");
        // Keeps the any-state transition from re-entering Grapple while IsGrapple stays set.
        grab.canTransitionToSelf = false;
        grapple.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0, "IsGrapple");
        foreach (var hit in new[] { "BeHitMelee", "BeHitRange" })
        {
            var state = c.AddState(hit, hit == "BeHitMelee" ? 0.6f : 0.3f, false);
            // The condition names are Is plus the state name, IsBeHitMelee and IsBeHitRange; melee
            // gets 0.6 as AddState's second argument and range gets 0.3.
            c.AddAnyStateTransition(state).AddCondition(AnimatorConditionMode.If, 0, "Is" + hit);
            state.AddTransition(idle, true);
        }
        return c;
    }

    static T Attack<T>(ZombiePropertyCache z, string name, float reach = 1.4f) where T : SkillCommand
    {
        var skill = Child(z.skillCommander, name).AddComponent<T>();
        // Every attack skill sits 0.9 up and 0.6 forward, with a trigger box whose sides all equal
        // reach, which is 1.4 unless given.
        skill.transform.localPosition = new Vector3(0f, 0.9f, 0.6f);
        Trigger(skill.gameObject.AddComponent<BoxCollider>(), reach);
        return skill;
    }

    static void Zombie<TAI, TSound>(string path, GameEnums type, float velocity, int atk, System.Action<ZombiePropertyCache> skills)
        where TAI : ZombieAIBase where TSound : ZombieSound
    {
        SceneBuilder.Prefab<ZombiePropertyCache>(path, z =>
        {
            var go = z.gameObject;
            go.layer = LayerMask.NameToLayer("Monster");
            // The knockback rate is 1 for melee hits and 0.2 for ranged hits on every zombie.
            z.pty = new ZombieProperty { zombieType = type, velocity = velocity, kbMeleeRate = 1f, kbRangeRate = 0.2f, atk = atk };
            go.AddComponent<ZombieBehaviour>();
            z.ai = go.AddComponent<TAI>();
            z.health = go.AddComponent<Health>();
            z.motor = go.AddComponent<ZombieMotor>();
            z.ctrl = go.AddComponent<CharacterController>();
            // A capsule 1.8 high centred at 0.9, so it spans from the feet to the top.
            z.ctrl.center = new Vector3(0f, 0.9f, 0f);
            z.ctrl.height = 1.8f;
            z.ctrl.radius = 0.3f;
            var model = Child(z, "Model");
            z.anim = model.AddComponent<Animator>();
            // The thrower's extra states are chosen by comparing TAI with ZombieAIThrower.
            z.anim.runtimeAnimatorController = ZombieController(typeof(TAI) == typeof(ZombieAIThrower));
            z.mr = model.AddComponent<SkinnedMeshRenderer>();
            z.matBase = new Material("Zombie");
            z.ragdollHelper = go.AddComponent<RagdollHelper>();
            z.ragdollHelper.anim = z.anim;
            z.ragdollHelper.bones = new Rigidbody[0];
            z.boneHeadTr = Child(model.transform, "Head").transform;
            z.boneHeadTr.localPosition = new Vector3(0f, 1.7f, 0f);
            z.boneSpineTr = Child(model.transform, "Spine").transform;
            z.boneSpineTr.localPosition = new Vector3(0f, 1.2f, 0f);
            z.boneRightHandTr = Child(model.transform, "RightHand").transform;
            z.boneRightHandTr.localPosition = new Vector3(0.3f, 1.5f, 0.3f);
            // skillCommander must exist before skills runs, because Attack parents its skills
            // under it.
            z.skillCommander = Child(z, "SkillCommander").AddComponent<SkillCommander>();
            skills(z);
            foreach (var part in new[] { "MonsterDamage", "MonsterExistence" })
            {
                var collider = Child(z, part);
                collider.tag = part;
                collider.transform.localPosition = new Vector3(0f, 0.9f, 0f);
                // Trigger first makes a 1-unit cube, then size is set to 0.6 by 1.8 by 1. Both
                // boxes are tagged with their names and recorded in z.colliders.
                Trigger(collider.AddComponent<BoxCollider>(), 1f).size = new Vector3(0.6f, 1.8f, 1f);
                z.colliders.Add(collider);
            }
            z.efx = Child(z, "EFX").AddComponent<ZombieEFX>();
            foreach (var field in typeof(ZombieEFX).GetFields())
                if (field.FieldType == typeof(GameObject)) field.SetValue(z.efx, zombieEffects[field.Name]);
            z.zs = Child(z, "Sound").AddComponent<TSound>();
        });
    }

    public static GameObject Child(Component parent, string name)
    {
        return Child(parent.transform, name);
    }

    public static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the new object's local defaults under the parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// size is a radius for a SphereCollider and an edge length for a BoxCollider; other collider
    /// types only become triggers. The collider is returned as its own type, so callers can set
    /// size or take its gameObject.
    /// </summary>
    static T Trigger<T>(T collider, float size) where T : Collider
    {
        collider.isTrigger = true;
        if (collider is SphereCollider sphere) sphere.radius = size;
        if (collider is BoxCollider box) box.size = Vector3.one * size;
        return collider;
    }

    static GameObject Effect(string path)
    {
        return SceneBuilder.Prefab<ParticleSystem>(path).gameObject;
    }

    static void Gun<T>(string path, GameObject shell) where T : RngWpn
    {
        SceneBuilder.Prefab<T>(path, g =>
        {
            var efx = g.gameObject.AddComponent<GunEFX>();
            efx.trMuzzle = Child(g, "Muzzle").transform;
            // The muzzle sits 0.5 forward of the gun.
            efx.trMuzzle.localPosition = new Vector3(0f, 0f, 0.5f);
            efx.prefabShell = shell;
            efx.audioFire = new AudioClip("SFX_Fire");
        });
    }

    // The hero's Animator controller: idle, and the moves its triggers start, back to idle at their end;
    // the throw's clip ends the throw by its event.
    static RuntimeAnimatorController HeroController()
    {
        var c = new RuntimeAnimatorController("Hero");
        var idle = c.AddState("IdleHub", 1f);
        foreach (var move in new[] { "AttackKick", "AttackGrenade", "BeHitRange", "ReleaseGrapple", "Sliding", "Fire" })
        {
            // Each move's condition is Is plus its name, for example IsAttackKick, and its return
            // to idle has no condition.
            var state = c.AddState(move, 0.3f, false);
            c.AddAnyStateTransition(state).AddCondition(AnimatorConditionMode.If, 0, "Is" + move);
            state.AddTransition(idle, true);
            if (move == "AttackGrenade") state.AddEvent(0.9f, "EndThrowGrenade");
        }
        return c;
    }

    // The auto-play's controller: its move state and the attack state, by the triggers the states set; for
    // defence, also the dodging of thrown projectiles, which goes back to moving after a while.
    static RuntimeAnimatorController AIController<TMove>(bool throwing) where TMove : StateMachineBehaviour
    {
        var c = new RuntimeAnimatorController("HeroAI");
        var move = c.AddState("Move", 1f);
        // HeroAIBreakAttackState serves the attack state in all three controllers; only the move
        // state's behaviour varies.
        move.AddStateMachineBehaviour<TMove>();
        var attack = c.AddState("Attack", 1f);
        attack.AddStateMachineBehaviour<HeroAIBreakAttackState>();
        move.AddTransition(attack).AddCondition(AnimatorConditionMode.If, 0, "TriggerAttackState");
        attack.AddTransition(move).AddCondition(AnimatorConditionMode.If, 0, "TriggerMoveState");
        if (throwing)
        {
            // Only the defence controller passes true. From dodging it goes to attack on its
            // trigger, or back to move with no condition.
            var dodge = c.AddState("ThrowingProcess", 2f, false);
            dodge.AddStateMachineBehaviour<HeroAIThrowingProcessState>();
            move.AddTransition(dodge).AddCondition(AnimatorConditionMode.If, 0, "TriggerThrowingProcessState");
            dodge.AddTransition(attack).AddCondition(AnimatorConditionMode.If, 0, "TriggerAttackState");
            dodge.AddTransition(move, true);
        }
        return c;
    }

    static void Hero(GameObject grenade)
    {
        var hero = SceneBuilder.Prefab<HeroPropertyCache>("Hero", h =>
        {
            var go = h.gameObject;
            h.anim = go.AddComponent<Animator>();
            h.anim.runtimeAnimatorController = HeroController();
            h.ctrl = go.AddComponent<CharacterController>();
            h.ctrl.center = new Vector3(0f, 0.9f, 0f);
            h.ctrl.height = 1.8f;
            h.ctrl.radius = 0.3f;
            h.beh = go.AddComponent<HeroBehaviour>();
            h.beh.trNormalWeaponPivot = Child(h, "WeaponPivot").transform;
            h.beh.trSGWeaponPivot = Child(h, "SGWeaponPivot").transform;
            // Both weapon pivots share one local position, 1.2 up and 0.3 forward.
            h.beh.trNormalWeaponPivot.localPosition = h.beh.trSGWeaponPivot.localPosition = new Vector3(0f, 1.2f, 0.3f);
            h.keyCommander = go.AddComponent<KeyCommander>();
            h.motor = go.AddComponent<HeroMotor>();
            h.heroBuff = go.AddComponent<HeroBuff>();
            h.health = go.AddComponent<Health>();
            h.stateMachine = go.AddComponent<HeroStateMachine>();
            h.stateMachine.anim = h.anim;
            h.ragdollHelper = go.AddComponent<RagdollHelper>();
            h.ragdollHelper.anim = h.anim;
            h.ragdollHelper.bones = new Rigidbody[0];

            h.skillCommander = Child(h, "SkillCommander").AddComponent<SkillCommander>();
            h.skillCommander.transform.localPosition = new Vector3(0f, 1.2f, 0.3f);
            var throwGrenade = Child(h.skillCommander, "ThrowGrenade").AddComponent<SkillThrowGrenade>();
            throwGrenade.prefabGrenade = grenade;
            // These three skills are plain SkillCommand objects with no setup.
            foreach (var skill in new[] { "ThrowGrenadeMelee", "GrappleRelease", "Revive" })
                Child(h.skillCommander, skill).AddComponent<SkillCommand>();

            h.meleeWpn = Child(h, "MeleeWeapon").AddComponent<MeleeWeapon>();
            h.meleeWpn.attackBox = Child(h.meleeWpn, "AttackBox").AddComponent<AttackMeleeBox>();
            h.meleeWpn.attackBox.transform.localPosition = new Vector3(0f, 0.9f, 0.7f);
            // The melee box is a trigger 0.8 wide, 1.6 high and 1 deep, centred 0.9 up and 0.7
            // ahead.
            Trigger(h.meleeWpn.attackBox.gameObject.AddComponent<BoxCollider>(), 1f).size = new Vector3(0.8f, 1.6f, 1f);
            h.meleeWpn.attackBox.gameObject.AddComponent<MeshRenderer>();

            h.holster = Child(h, "Holster").AddComponent<Holster>();
            h.holster.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            h.colliderDamage = Child(h, "ColliderDamage").AddComponent<DamageCollider>();
            h.colliderDamage.tag = "PlayerDamage";
            h.colliderDamage.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            Trigger(h.colliderDamage.gameObject.AddComponent<BoxCollider>(), 1f).size = new Vector3(0.6f, 1.8f, 1f);
            // The landing box is a trigger left at BoxCollider's default size.
            h.colliderLanding = Child(h, "ColliderLanding").AddComponent<BoxCollider>();
            h.colliderLanding.isTrigger = true;
            h.autoPlay = Child(h, "AutoPlay").AddComponent<HeroAutoPlay>();
            // Three controllers, one per auto-play mode; only the defence controller adds the
            // dodge state.
            h.autoPlay.breakAnimCntr = AIController<HeroAIBreakMoveState>(false);
            h.autoPlay.survivalAnimCntr = AIController<HeroAISurvivalMoveState>(false);
            h.autoPlay.defenceAnimCntr = AIController<HeroAIDefenceMoveState>(true);
        });
        // The AI's Animator is added at play time; the inspector leaves it empty.
        hero.autoPlay.machine = null;
    }
}
