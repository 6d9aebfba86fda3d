/*
 * Base hitbox component for skills, holding timers copied from SkillData, an SCFlags set and four
 * notification events. Init stores the data and calls Ready, which clears flags and timers and
 * hides the object. ReadySkill loads the timers from skillData and marks the skill Ready.
 * ActionSkill shows the object and raises onActiveCmd. DoneSkill marks the skill Done, raises
 * onInactiveCmd and hides the object one frame later. Subclasses override OnTriggerEnter and
 * ActionSkill for their own effects.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Skill hitbox object, switched on and off per use. Flags move from Ready to Active to Done.
/// </summary>
public class SkillCommand : MonoBehaviour {
	/// <summary>
	/// Each event starts with an empty handler, so raising it with no subscribers does nothing.
	/// </summary>
	public event Action< SkillCommand> onBeginCmd = delegate (SkillCommand a) { };
	public event Action< SkillCommand> onHitCmd = delegate (SkillCommand a) { };
	public event Action< SkillCommand> onActiveCmd = delegate (SkillCommand a) { };
	public event Action< SkillCommand> onInactiveCmd = delegate (SkillCommand a) { };

	private	SkillData
						_skillData;
	public	SkillData 	skillData {
							get { return _skillData; }
						}

	public	float 		coolTime;
	public	float 		delayTime;
	public	float 		lifeTime;

	public	bool		isIgnoreCancel;
	
	public	SCFlags		eFlags		{ get; private set; }

	public	void		OnBeginCmd() {
							if( null != onBeginCmd ) onBeginCmd( this );
						}

	public	void		OnHitCmd() {
							if( null != onHitCmd ) onHitCmd( this );
						}

	public	void		OnActiveCmd() {
							if( null != onActiveCmd ) onActiveCmd( this );
						}

	public	void		OnInactiveCmd() {
							if( null != onInactiveCmd ) onInactiveCmd( this );
						}

	public	bool		HasFlag( SCFlags flag ) { return 0 != (eFlags & flag); }
	public	void		RemoveFlag( SCFlags flag ) { eFlags = eFlags & ~flag; }
	public	void		IncludeFlag( SCFlags flag ) { eFlags = eFlags | flag; }

	public 	void 		Init( SkillData readySkillData ) {
							// The mesh stays visible only when the debug attack-box option is on.
							if( !Singleton<GameMgr>.Instance.dataMgr.conf.isDebugAtackBox ) {
								var mr = this.GetComponent<MeshRenderer>();
								if( null != mr ) mr.enabled = false;
							}
							
							_skillData = readySkillData;
							Ready();
						}

	public 	void 		Ready () {
						 	this.eFlags = SCFlags.eSCNone;
							this.coolTime = 0.0f; 
							this.delayTime = 0.0f; 
							this.lifeTime = 0.0f;
							this.gameObject.SetActive( false );
						}

	public 	void 		ReadySkill () {
		                	this.eFlags = SCFlags.eSCReady;
							// Timers are taken from skillData, so Init must have supplied data
							// before this call.
							this.coolTime = skillData.maxCoolTime; 
							this.delayTime = skillData.delayTime; 
							this.lifeTime = skillData.lifTime;

						 	// A hitbox left active from an earlier use is hidden until ActionSkill
						 	// shows it again.
						 	if( this.gameObject.activeSelf ) this.gameObject.SetActive( false );
						}

	//--------------------------------------------------------------------//
	// Unity Messages
	//--------------------------------------------------------------------//

	public virtual void OnTriggerEnter( Collider c ) {}
	
	//--------------------------------------------------------------------//
	// Public methods
	//--------------------------------------------------------------------//

	public virtual void ActionSkill() {
		this.RemoveFlag( SCFlags.eSCReady );
		this.IncludeFlag( SCFlags.eSCActive );
		this.gameObject.SetActive( true );

		this.OnActiveCmd();
	}

	public virtual void DoneSkill() {
		// The Done check means repeated DoneSkill or Cancel calls raise onInactiveCmd only once,
		// until Ready or ReadySkill resets the flags.
		if( this.HasFlag( SCFlags.eSCDone ) ) return;
		
		this.RemoveFlag( SCFlags.eSCActive );
		this.IncludeFlag( SCFlags.eSCDone );

		// Hiding is deferred by a coroutine, and a coroutine needs an active object to start, so
		// an already hidden hitbox skips it.
		if( this.gameObject.activeSelf ) this.StartCoroutine( this.FrameLateUpdate() );
		this.OnInactiveCmd();
	}

	public void Cancel() {
	 		// Timers are zeroed before DoneSkill, so even an already finished skill ends with zero
	 		// cooldown, delay and lifetime.
	 		this.coolTime = 0.0f; 
			this.delayTime = 0.0f; 
			this.lifeTime = 0.0f;
			this.DoneSkill();
		}

	public IEnumerator FrameLateUpdate() {
		// Waits one frame, then hides the hitbox if it is still active.
		yield return null;
		if( this.gameObject.activeSelf ) this.gameObject.SetActive( false );
	}
}
