/*
 * Turns virtual key events into hero actions. Polling queues events, and Update drains the queue:
 * each event's state goes into _curVKInfo, and a key-down is written to a 20-slot ring buffer
 * whose newest entries are matched against the registered commands. A matched skill that fails is
 * kept in a five-slot reserve ring and retried until it runs or expires. After the queue,
 * CheckKeyState settles each key's previous state, and CheckETCCommand drives held movement and
 * releases a fire started by a shot command.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;
using DG.Tweening;

#region VKEvent & VKBuffer & VKCommand
/// <summary>
/// One queued key sample, kept until the next Update processes it.
/// </summary>
[Serializable]
public class VKEvent
{
    public VKCode vk = VKCode.eVKNone;
    public VKState vks = VKState.eKeyStateNone;
}

/// <summary>
/// A key's state and the Time.time it was set; one instance per VKCode in each of the current and
/// previous arrays.
/// </summary>
[Serializable]
public class VKInfo
{
    public VKState vks = VKState.eKeyStateNone;
    public float time = 0f;
}

/// <summary>
/// 특정 행동에 의해 생성된 Command Check Sign
/// </summary>
[Serializable]
public class VKBuffer
{
    /// <summary>
    /// A key-down entry in the ring buffer; eVKNone marks a slot never written or cleared.
    /// </summary>
    public VKCode vk = VKCode.eVKNone;
    public float time = 0f;
}

/// <summary>
/// 특정 행동들로 구성된 Command Check Compound
/// </summary>
public class VKCommand
{
    /// <summary>
    /// Keys in input order; matching compares them from last to first against the newest buffer
    /// entries.
    /// </summary>
    public List<VKCode> vks = new List<VKCode>();

    public HeroSkill regCommand = HeroSkill.eHeroSkillNone; // 이 VKCommand는 완료되면 HeroSkill이 실행되어지니, HeroSkill에 대한 참조를 Value로 가짐
    /// <summary>
    /// Largest age in seconds any matched buffer entry may have; 0 accepts only entries stamped
    /// with the current Time.time.
    /// </summary>
    public float allowTime = 0f;                            // 대기시간
    public HeroStatus disallowHeroState = HeroStatus.eHeroStatusNone; // 명령어 입력을 방지할 HeroStatus들.
                                                                    // HeroStatus.eHeroStatusNone인 경우 어떤 상태에서든 명령어 인식
}

/// <summary>
/// 간추려진 명령어를 처리하기 위한 임시 저장소
/// </summary>
public class ReserveCommand
{
    /// <summary>
    /// A skill that failed to run, kept with the time it was reserved so it can expire.
    /// </summary>
    public HeroSkill command = HeroSkill.eHeroSkillNone;
    public float regTime = 0f;
}
#endregion

public class KeyCommander : MonoBehaviour
{
    #region Swap Machine: Member.
    // 壱: Member
    private float _expirationTime = 0.2f;
    List<VKEvent> _vkEvents = new List<VKEvent>();                      // VKCode를 Polling할 때 받아와 Buffer할 때까지 기다려주는 Wait Queue
    /// <summary>
    /// Indexed by (int)VKCode, which is why Polling rejects codes outside the valid range.
    /// </summary>
    VKInfo[] _curVKInfo = new VKInfo[(int)VKCode.eVKCount];               // 현재 VK 정보
    /// <summary>
    /// After CheckKeyState, a key reads Down for one frame and then Pressed while held, and Up for
    /// one frame and then None.
    /// </summary>
    VKInfo[] _prevVKInfo = new VKInfo[(int)VKCode.eVKCount];              // 실행되지 않았던 이전 VK 정보

    /// <summary>
    /// The write index always points at the slot for the next key-down; after 20 downs the oldest
    /// entry is overwritten.
    /// </summary>
    VKBuffer[] _vkBuffer = new VKBuffer[_vkBufferLen];                  // VK Buffer: 조건이 맞으면 명령어를 시행함. Ring buffer
    const int _vkBufferLen = 20;
    int _vkBufferWriteIndex = 0;                                        // _vkBuffer의 Write 인덱스

    // Command version
    Dictionary<HeroSkill, VKCommand> _regCommands = new Dictionary<HeroSkill, VKCommand>();
    /// <summary>
    /// Ring of reserved skills with separate read and write indices; equal indices mean nothing is
    /// pending.
    /// </summary>
    ReserveCommand[] _reserveCommands = new ReserveCommand[5];
    int _rReserveIndex = 0;
    int _wReserveIndex = 0;

    // 임시로 쓰는 변수
    HeroPropertyCache _hpc;
    /// <summary>
    /// True from a successful shot command until the shot key settles to None, which blocks further
    /// shot commands and later triggers the fire release.
    /// </summary>
    bool _isTempFire;
    #endregion

	// 伍: MonoBehaviour.
    public void Awake()
    {
        // The configured buffer duration replaces the 0.2 second default and sets how long
        // reserved skills survive.
        this._expirationTime = Singleton<GameMgr>.Instance.dataMgr.conf.cmdBufferDuration;

        // Every status check and action call goes through this root cache, so it must exist before
        // any event is processed.
        _hpc = transform.root.GetComponent<HeroPropertyCache>();

        for (int i = 0; i < _curVKInfo.Length; ++i)
        {
            _curVKInfo[i] = new VKInfo();
            _prevVKInfo[i] = new VKInfo();
        }

        for (int i = 0; i < _vkBuffer.Length; ++i)
        {
            _vkBuffer[i] = new VKBuffer();
            _vkBuffer[i].vk = VKCode.eVKNone;
        }
        _vkBufferWriteIndex = 0;

        for (int i = 0; i < _reserveCommands.Length; ++i)
        {
            _reserveCommands[i] = new ReserveCommand();
        }
        _rReserveIndex = 0;
        _wReserveIndex = 0;

        // Dictionary.Add throws on a key already present, so each skill can be registered only
        // once.
        RegisterCommands();
    }

    /// <summary>
    /// 특정 명령어를 모듈화 해서 등록.
    /// </summary>
    public void RegisterCommands()
    {
        // 킥
        VKCommand vkCmdKick = new VKCommand();
        vkCmdKick.regCommand = HeroSkill.eHeroSkillKick;
        vkCmdKick.allowTime = 0f;
        vkCmdKick.disallowHeroState = HeroStatus.eHeroStatusDamage | HeroStatus.eHeroStatusDeath;
        // Each registered command is a single key, so it matches on the newest buffer entry alone.
        vkCmdKick.vks.Add(VKCode.eVKKick);
        _regCommands.Add(vkCmdKick.regCommand, vkCmdKick);

        // 사격
        VKCommand vkCmdShot = new VKCommand();
        vkCmdShot.regCommand = HeroSkill.eHeroSkillShot;
        vkCmdShot.allowTime = 0f;
        vkCmdShot.disallowHeroState = HeroStatus.eHeroStatusDamage | HeroStatus.eHeroStatusDeath;
        vkCmdShot.vks.Add(VKCode.eVKShot);
        _regCommands.Add(vkCmdShot.regCommand, vkCmdShot);

        // 장전
        VKCommand vkCmdReload = new VKCommand();
        vkCmdReload.regCommand = HeroSkill.eHeroSkillReload;
        vkCmdReload.allowTime = 0f;
        vkCmdReload.disallowHeroState = HeroStatus.eHeroStatusDamage | HeroStatus.eHeroStatusDeath;
        vkCmdReload.vks.Add(VKCode.eVKReload);
        _regCommands.Add(vkCmdReload.regCommand, vkCmdReload);

        // 스왑
        VKCommand vkCmdSwap = new VKCommand();
        vkCmdSwap.regCommand = HeroSkill.eHeroSkillSwap;
        vkCmdSwap.allowTime = 0f;
        // Swap keeps the default disallowHeroState, unlike the other commands.
        vkCmdSwap.vks.Add(VKCode.eVKSwap);
        _regCommands.Add(vkCmdSwap.regCommand, vkCmdSwap);

        // 수류탄
        VKCommand vkCmdGrenade = new VKCommand();
        vkCmdGrenade.regCommand = HeroSkill.eHeroSkillGrenade;
        vkCmdGrenade.allowTime = 0f;
        vkCmdGrenade.disallowHeroState = HeroStatus.eHeroStatusDamage | HeroStatus.eHeroStatusDeath;
        vkCmdGrenade.vks.Add(VKCode.eVKGrenade);
        _regCommands.Add(vkCmdGrenade.regCommand, vkCmdGrenade);

        // 그래플 릴리즈
        VKCommand grappleReleaseCmd = new VKCommand();
        grappleReleaseCmd.regCommand = HeroSkill.eHeroSkillGrappleRelease;
        grappleReleaseCmd.allowTime = 0f;
        // Grapple release is blocked only while dashing, so it stays available while taking
        // damage.
        grappleReleaseCmd.disallowHeroState = HeroStatus.eHeroStatusDash;
        grappleReleaseCmd.vks.Add(VKCode.eVKGrappleRelease);
        _regCommands.Add(grappleReleaseCmd.regCommand, grappleReleaseCmd);
    }

    public VKState GetKeyState(VKCode inputKey)
    {
        return this._curVKInfo[(int)inputKey].vks;
    }

    public VKState GetPrevKeyState(VKCode inputKey)
    {
        return this._prevVKInfo[(int)inputKey].vks;
    }

    /// <summary>
    /// Resets the key states, empties the buffer and makes the reserve ring read as empty by
    /// equalising its indices; events already queued in _vkEvents are still processed.
    /// </summary>
    public void ClearKeys()
    {
        for (int i = 0; i < _vkBuffer.Length; ++i)
        {
            _vkBuffer[i].vk = VKCode.eVKNone;
        }

        for (int i = 0; i < _curVKInfo.Length; ++i)
        {
            _curVKInfo[i] = new VKInfo();
        }

        for (int i = 0; i < _prevVKInfo.Length; ++i)
        {
            _prevVKInfo[i] = new VKInfo();
        }

        _vkBufferWriteIndex = 0;
        _rReserveIndex = 0;
        _wReserveIndex = 0;
    }

    /// <summary>
    /// 키보드 상태값을 이벤트 큐에 저장
    /// </summary>
    public void Polling(VKCode vk, VKState vks)
    {
        // Codes on or outside the None..Count bounds are rejected, which keeps every later array
        // index inside _curVKInfo.
        if (VKCode.eVKNone >= vk || VKCode.eVKCount <= vk) { return; }

        // A new event is allocated per call; events are handled in arrival order on the next
        // Update.
        VKEvent vkEvent = new VKEvent();
        vkEvent.vk = vk;
        vkEvent.vks = vks;

        this._vkEvents.Add(vkEvent);
    }

    /// <summary>
    /// 키보드 상태값들을_vkBuffer에 정리하여 저장
    /// </summary>
    void CountVKSign(VKEvent vkEvent)
    {
        // While grappled, every key event is rewritten as grapple release, so any key can trigger
        // that command.
        if (_hpc.beh.HasStatus(HeroStatus.eHeroStatusBeGrapple))
        {
            vkEvent.vk = VKCode.eVKGrappleRelease;
        }

        float curTime = Time.time;

        // Up and down states are both stored, but only down states enter the buffer and can match
        // a command.
        _curVKInfo[(int)vkEvent.vk].vks = vkEvent.vks;
        _curVKInfo[(int)vkEvent.vk].time = curTime;
        if ((vkEvent.vks & VKState.eKeyStateDown) != 0)
        {
            // The entry is written before matching and the write index advances only afterwards,
            // so matching starts from the entry just written.
            VKBuffer thatBuffer = _vkBuffer[_vkBufferWriteIndex];
            thatBuffer.vk = vkEvent.vk;
            thatBuffer.time = curTime;

            HeroSkill heroSkill = CommitSkillWithKeyBuffs();
            // A matched skill that fails is reserved with the current time for later retries.
            if (heroSkill != HeroSkill.eHeroSkillNone && !DoSkill(heroSkill))
            {
                _reserveCommands[_wReserveIndex].command = heroSkill;
                _reserveCommands[_wReserveIndex].regTime = curTime;

                _wReserveIndex = (_wReserveIndex + 1) % _reserveCommands.Length;
            }

            _vkBufferWriteIndex = (_vkBufferWriteIndex + 1) % _vkBuffer.Length;
        }
    }


    public void Update()
    {
        // Reserved skills are retried after each processed event, so they are only retried in
        // frames that have queued input.
        if (0 < _vkEvents.Count)
        {
            for (int i = 0; i < _vkEvents.Count; ++i)
            {
                CountVKSign(_vkEvents[i]);
                CheckReserveCommand();
            }
            _vkEvents.Clear();
        }

        // Runs after the events so this frame's changes are settled before CheckETCCommand reads
        // the previous states.
        CheckKeyState();
        CheckETCCommand();
        
    }

    private void CheckKeyState()
    {
        // 현재 상태를 저장해야한다.
        float curTime = Time.time;

        for (int i = 0; i < this._curVKInfo.Length; ++i)
        {
            // 둘 다 NONE이면, 키 처리 대상이 아님
            if ((VKState.eKeyStateNone == _curVKInfo[i].vks) && (VKState.eKeyStateNone == _prevVKInfo[i].vks))
                continue;

            // Trace for one press: the event sets current Down; this frame the third branch copies
            // Down into previous and clears current; next frame the first branch turns previous
            // into Pressed. A release goes Up, then None, the same way.
            if ((VKState.eKeyStateDown & _prevVKInfo[i].vks) != 0 && VKState.eKeyStateNone == _curVKInfo[i].vks)
            {
                _prevVKInfo[i].vks = VKState.eKeyStatePressed;
                _prevVKInfo[i].time = curTime;
            }
            else if ((VKState.eKeyStateUp & _prevVKInfo[i].vks) != 0 && VKState.eKeyStateNone == _curVKInfo[i].vks)
            {
                _prevVKInfo[i].vks = VKState.eKeyStateNone;
                _prevVKInfo[i].time = curTime;
            }
            else if (VKState.eKeyStateDown == _curVKInfo[i].vks)
            {
                _prevVKInfo[i].vks = VKState.eKeyStateDown;
                _prevVKInfo[i].time = curTime;

                _curVKInfo[i].vks = VKState.eKeyStateNone;
                _curVKInfo[i].time = curTime;
            }
            else if (VKState.eKeyStateUp == _curVKInfo[i].vks)
            {
                _prevVKInfo[i].vks = VKState.eKeyStateUp;
                _prevVKInfo[i].time = curTime;

                _curVKInfo[i].vks = VKState.eKeyStateNone;
                _curVKInfo[i].time = curTime;
            }
        }
    }

    HeroSkill CommitSkillWithKeyBuffs()
    {
        float curTime = Time.time;

        foreach (KeyValuePair<HeroSkill, VKCommand> _regCommand in _regCommands)
        {
            // A command is not matched while the hero has one of its blocking states.
            if (_hpc.beh.HasStatus(_regCommand.Value.disallowHeroState))
                continue;

            // Starts at the write index, which still points at the entry just written. Example: a
            // command of keys A then B matches when slot 7 holds B and slot 6 holds A, both within
            // allowTime.
            int regCommandIndex = _regCommand.Value.vks.Count - 1;
            int bufferIndex = _vkBufferWriteIndex;

            for (; 0 <= regCommandIndex; --regCommandIndex)
            {
                // 허용한 시간을 넘기면 무시
                if ((_regCommand.Value.allowTime) < (curTime - _vkBuffer[bufferIndex].time))
                    break;

                // 명령어가 다르면 무시
                if (_regCommand.Value.vks[regCommandIndex] != _vkBuffer[bufferIndex].vk)
                    break;

                // 하나씩 뒤로 밀면서 타이밍 확인
                bufferIndex = (bufferIndex - 1 + _vkBuffer.Length) % _vkBuffer.Length;
            }

            // The loop reaching -1 means every key matched; the registered commands all use
            // different keys, so at most one can match.
            if (regCommandIndex == -1)
                return _regCommand.Key;
        }

        return HeroSkill.eHeroSkillNone;    // 반환 값 없음
    }

    /// <summary>
    /// 실행에 성공하면 true, 실패하여 예약된 실행이라면 false
    /// </summary>
    bool DoSkill(HeroSkill heroSkill)
    {
        Profiler.BeginSample("EXECUTE_COMMAND");

        // Skills without a case fall through as success, so they are never reserved.
        bool success = true;

        switch (heroSkill)
        {
            case HeroSkill.eHeroSkillJump:          success = _hpc.beh.TryJump(); break;
            case HeroSkill.eHeroSkillKick:          success = _hpc.beh.TryKick(); break;
            case HeroSkill.eHeroSkillShot:
                // A shot command while a fire is active fails, so it is reserved and retried until
                // the fire is released or the entry expires.
                if (!_isTempFire) { success = _hpc.beh.TryFirePress(); _isTempFire = success; }
                else { success = false; }
                break;
            case HeroSkill.eHeroSkillReload:        success = _hpc.beh.TryReload(); break;
            case HeroSkill.eHeroSkillSwap:          success = _hpc.beh.TrySwap(); break;
            case HeroSkill.eHeroSkillGrenade:       success = _hpc.beh.TryThrow(); break;
            case HeroSkill.eHeroSkillDashLeft:      success = _hpc.beh.TryDash(-1); break;
            case HeroSkill.eHeroSkillDashRight:     success = _hpc.beh.TryDash(1); break;
            case HeroSkill.eHeroSkillGrappleRelease: success = _hpc.beh.TryGrappleRelease(); break;
            default:
                break;
        }

        Profiler.EndSample();

        return success;
    }

    /// <summary>
    /// 만료된 예약 명령어를 버리고, 남은 가장 오래된 명령어를 실행하려 시도. 실패하면 계속 유지.
    /// </summary>
    void CheckReserveCommand()
    {
        // 처리할 명령어가 없으면 무시
        if (_rReserveIndex == _wReserveIndex)
            return;

        // 오래된 명령어들은 삭제
        for (int rIndex = _rReserveIndex; rIndex != _wReserveIndex; rIndex = (rIndex + 1) % _reserveCommands.Length)
        {
            // Stops purging at the first entry younger than the expiration; with 0.2 s, an entry
            // reserved at 10.0 is dropped from 10.2 on.
            if (_expirationTime > (Time.time - _reserveCommands[rIndex].regTime))
                break;

            _rReserveIndex = (_rReserveIndex + 1) % _reserveCommands.Length;
        }

        // 유효한 명령어가 없으면 무시
        if (_rReserveIndex == _wReserveIndex)
            return;

        // Only the oldest valid entry is tried per call; on failure it stays at the head for the
        // next retry.
        if (DoSkill(_reserveCommands[_rReserveIndex].command))
        {
            _rReserveIndex = (_rReserveIndex + 1) % _reserveCommands.Length;
        }
    }

    /// <summary>
    /// 키보드 상태값에 따른 주기적으로 실행될 명령어
    /// </summary>
    void CheckETCCommand()
    {
        // A held left or right move key moves the hero. When both are held, right wins only if it
        // started later than left.
        if (((_prevVKInfo[(int)VKCode.eVKLeft].vks | _prevVKInfo[(int)VKCode.eVKRight].vks) & VKState.eKeyStatePressed) != 0)
        {
            int dirForMove = 0;
            float minTime = 0f;
            if ((_prevVKInfo[(int)VKCode.eVKLeft].vks & VKState.eKeyStatePressed) != 0)
            {
                dirForMove = -1;
                minTime = _prevVKInfo[(int)VKCode.eVKLeft].time;
            }
            // The times compared are when each key turned Pressed, one frame after its press.
            // Example: left Pressed at 5.0 and right at 5.3 give 1; right only gives 1 too, since
            // minTime stays 0.
            if ((_prevVKInfo[(int)VKCode.eVKRight].vks & VKState.eKeyStatePressed) != 0 && (minTime < _prevVKInfo[(int)VKCode.eVKRight].time))
            {
                dirForMove = 1;
            }

            _hpc.beh.TryMovePress(dirForMove);
        }

        // The release comes once the shot key settles to None, one frame after its key-up event.
        if (_isTempFire && VKState.eKeyStateNone == _prevVKInfo[(int)VKCode.eVKShot].vks)
        {
            _hpc.beh.TryFireRelease();
            _isTempFire = false;
        }
    }
}
