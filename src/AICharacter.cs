/*
 * Drives a computer-controlled Character. SetInfo loads the attack and skill timing and range
 * rules, using fixed values for level 0 and table rows otherwise, then starts the AttackAI
 * coroutine. That coroutine ticks at about 60 Hz on the TimeManager game clock. On each tick,
 * while the AI is enabled, it adds elapsed time to separate attack and skill timers. When a timer
 * reaches its term, it picks the enemy (the fixed one from SetCharacter, or GamePlayManager's
 * choice), predicts both positions 0.1 s ahead, and applies random direction and distance checks
 * before calling Attack or UseSkill. myCharacter must be set before the AI is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICharacter : MonoBehaviour
{
    public float CheckTerm = 1.0f;

    GamePlayManager.PlayerID playerID;
    Character myCharacter;
    Character enemyCharacter;
    bool isThrowWeapon = false;
    /// <summary>
    /// Gates the AI loop's timers and actions. This field hides the inherited Behaviour.enabled, so
    /// SetEnable(false) leaves the coroutine and the component running while the loop discards
    /// elapsed time.
    /// </summary>
    bool enabled = false;
    public bool isTest = false;

    /// <summary>
    /// Attack rule: the check interval in seconds, then a box of accepted target offsets, then the
    /// percent chances (against a 0–99 roll) that the direction and distance rules are enforced. X
    /// is the absolute horizontal gap and Y is the signed vertical offset, positive when the enemy
    /// is above.
    /// </summary>
    float attackCheckTerm;
    float attackDistanceMinX;
    float attackDistanceMaxX;
    float attackDistanceMinY;
    float attackDistanceMaxY;
    int attackDirectionCheck;
    int attackDistanceCheck;
    /// <summary>
    /// Skill rule, laid out like the attack rule, except that skillDirectionCheck is a mode rather
    /// than a percent chance.
    /// </summary>
    float skillCheckTerm;
    float skillDistanceMinX;
    float skillDistanceMaxX;
    float skillDistanceMinY;
    float skillDistanceMaxY;
    int skillDirectionCheck;
    int skillDistanceCheck;

    /// <summary>
    /// Handle of the running AttackAI loop, so AttackStart can stop it before starting another.
    /// </summary>
    Coroutine attack;
    /// <summary>
    /// Scene objects named Cube1 and Cube2. When Cube1 exists, they are moved to the predicted
    /// attacker and target positions on every check.
    /// </summary>
    GameObject cube;
    GameObject cube2;

    // Use this for initialization
    void Start()
    {
        cube = GameObject.Find("Cube1");
        cube2 = GameObject.Find("Cube2");
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Leaves no fixed enemy, so each check asks GamePlayManager for a target.
    /// </summary>
    public void SetCharacter(Character character, GamePlayManager.PlayerID team)
    {
        playerID = team;
        myCharacter = character;
        enemyCharacter = null;
    }

    /// <summary>
    /// Fixes the target, so every check uses this enemy.
    /// </summary>
    public void SetCharacter(Character character, GamePlayManager.PlayerID team, Character enemy)
    {
        playerID = team;
        myCharacter = character;
        enemyCharacter = enemy;
    }

    /// <summary>
    /// Loads the rules for aiLv and restarts the loop. Level 0 uses a 5 s term and 0 percent
    /// checks; since Random.Range(0,100) &lt; 0 never holds, the character attacks every 5 s
    /// whenever IsAttackEnable allows it and an enemy exists.
    /// </summary>
    public void SetInfo(int characterNo, int skillNo, int aiLv, bool throwWeapon)
    {
        isThrowWeapon = throwWeapon;

        if (aiLv == 0)
        {
            attackCheckTerm = 5.0f;
            attackDistanceMinX = 3.0f;
            attackDistanceMaxX = 3.0f;
            attackDistanceMinY = -3.0f;
            attackDistanceMaxY = 3.0f;
            attackDirectionCheck = 0;
            attackDistanceCheck = 0;
        }
        else
        {
            // Levels other than 0 read the row for this character and level from TableManager.
            TableCharacterEnemyInfo characterInfo = MonoBehaviourSingleton<TableManager>.instance.GetEnemyCharacterInfo(characterNo, aiLv);

            attackCheckTerm = characterInfo.ActionCheckTerm;
            attackDistanceMinX = characterInfo.AttackDistanceMinX;
            attackDistanceMaxX = characterInfo.AttackDistanceMaxX;
            attackDistanceMinY = characterInfo.AttackDistanceMinY;
            attackDistanceMaxY = characterInfo.AttackDistanceMaxY;
            attackDirectionCheck = characterInfo.DirectionCheck;
            attackDistanceCheck = characterInfo.DistanceCheck;
        }

        // When skillNo is 0 or less, the skill fields keep their previous values. On a fresh
        // component these are zero, so the skill term is 0, both skill checks pass, and UseSkill
        // is tried on every tick that IsSkillEnable allows.
        if (skillNo > 0)
        {
            TableSkillEnemyInfo skillInfo = MonoBehaviourSingleton<TableManager>.instance.GetEnemySkillInfo(skillNo, aiLv);
            skillCheckTerm = skillInfo.ActionCheckTerm;
            skillDistanceMinX = skillInfo.SkillDistanceMinX;
            skillDistanceMaxX = skillInfo.SkillDistanceMaxX;
            skillDistanceMinY = skillInfo.SkillDistanceMinY;
            skillDistanceMaxY = skillInfo.SkillDistanceMaxY;
            skillDirectionCheck = skillInfo.Direction;
            skillDistanceCheck = skillInfo.DistanceCheck;
        }

        // Restarting resets both timers to zero, because they are locals of the new coroutine.
        AttackStart();
    }

    public void AttackStart()
    {
        // Stopping the previous loop keeps a single AI loop per component.
        if (attack != null)
        {
            StopCoroutine(attack);
        }
        attack = StartCoroutine(AttackAI());
    }

    public void SetEnable(bool enable)
    {
        enabled = enable;
    }

    IEnumerator AttackAI()
    {
        float waitAttackTime = 0.0f;
        float waitSkillTime = 0.0f;
        // Elapsed time comes from TimeManager's game clock rather than the WaitForSeconds delay,
        // so each tick adds the actual game-time difference.
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

        while(true)
        {
            // Waits about one 60 Hz frame between ticks.
            yield return new WaitForSeconds(0.016666f);
            float elapseTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
            // checkTime advances even while disabled, so disabled time is dropped rather than
            // counted later.
            if (enabled)
            {
                waitAttackTime += elapseTime;
                waitSkillTime += elapseTime;
                if (waitAttackTime >= attackCheckTerm)
                {
                    // Subtracting carries the overshoot forward: with a 5 s term and 5.02 s
                    // accumulated, 0.02 s counts toward the next check. The check is spent even
                    // when the character cannot attack.
                    waitAttackTime -= attackCheckTerm;

                    if (myCharacter.IsAttackEnable())
                    {
                        // Both positions are predicted 0.1 s ahead through GetCharacterPos.
                        Vector2 attackPos = GetCharacterPos(myCharacter, 0.1f);
                        Character Enemy = null;
                        if (enemyCharacter != null)
                        {
                            Enemy = enemyCharacter;
                        }
                        else
                        {
                            Enemy = MonoBehaviourSingleton<GamePlayManager>.instance.GetEnemy(myCharacter, playerID);
                            if (Enemy == null)
                            {
                                // With no enemy, continue ends this tick, skipping the skill check
                                // as well, although the attack term was already consumed.
                                continue;
                            }
                        }
                        Vector2 targetPos = GetCharacterPos(Enemy, 0.1f);
                        Vector2 disPos = targetPos - attackPos;
                        if(cube != null)
                        {
                            cube.transform.position = attackPos;
                            cube2.transform.position = targetPos;
                        }
                        // distanceX ignores which side the enemy is on, while distanceY keeps its
                        // sign, so the Y range may be asymmetric.
                        float distanceX = Mathf.Abs(disPos.x);
                        float distanceY = disPos.y;

                        int myDir = myCharacter.GetDirection;

                        // 방향이 맞는지 확인
                        int directionRand = Random.Range(0, 100);
                        // With a chance of attackDirectionCheck percent, the character must face
                        // the enemy. A target to the right (disPos.x > 0) fails when facing -1, a
                        // target to the left fails when facing 1, and an offset of exactly 0
                        // passes.
                        bool directionState = true;
                        if (directionRand < attackDirectionCheck)
                        {
                            if(disPos.x > 0.0f && myDir == -1 || disPos.x < 0.0f && myDir == 1)
                            {
                                directionState = false;
                            }
                        }

                        if (directionState)
                        {
                            // Example: attackPos (0,0) and target (2.5,-1) give distanceX 2.5 and
                            // distanceY -1, which passes an X range of 2..4 and a Y range of
                            // -3..3. With attackDistanceCheck 60, the range is enforced on rolls
                            // 0..59 and skipped otherwise.
                            int distanceRand = Random.Range(0, 100);
                            bool distanceState = true;
                            if (distanceRand < attackDistanceCheck)
                            {
                                if (distanceX < attackDistanceMinX || distanceX > attackDistanceMaxX ||
                                    distanceY < attackDistanceMinY || distanceY > attackDistanceMaxY)
                                {
                                    distanceState = false;
                                }
                            }

                            if (distanceState)
                            {
                                myCharacter.Attack();
                            }
                        }
                    }
                }

                // The skill check runs in the same tick after the attack check, on its own timer.
                if (waitSkillTime >= skillCheckTerm)
                {
                    waitSkillTime -= skillCheckTerm;

                    if (myCharacter.IsSkillEnable())
                    {
                        Vector2 attackPos = GetCharacterPos(myCharacter, 0.1f);
                        Character Enemy = null;
                        if (enemyCharacter != null)
                        {
                            Enemy = enemyCharacter;
                        }
                        else
                        {
                            Enemy = MonoBehaviourSingleton<GamePlayManager>.instance.GetEnemy(myCharacter, playerID);
                            if (Enemy == null)
                            {
                                // Moves on to the next tick, and the skill term stays consumed.
                                continue;
                            }
                        }
                        Vector2 targetPos = GetCharacterPos(Enemy, 0.1f);
                        Vector2 disPos = targetPos - attackPos;
                        if (cube != null)
                        {
                            cube.transform.position = attackPos;
                            cube2.transform.position = targetPos;
                        }
                        float distanceX = Mathf.Abs(disPos.x);
                        float distanceY = disPos.y;

                        int myDir = myCharacter.GetDirection;

                        // 방향이 맞는지 확인
                        bool directionState = false;
                        // Mode 1 requires facing the enemy and mode -1 requires facing away; any
                        // other value skips the check. In modes 1 and -1, a horizontal offset of
                        // exactly 0 fails.
                        if(skillDirectionCheck == 1)
                        {
                            if (disPos.x > 0.0f && myDir == 1 || disPos.x < 0.0f && myDir == -1)
                            {
                                directionState = true;
                            }
                        }
                        else if(skillDirectionCheck == -1)
                        {
                            if (disPos.x > 0.0f && myDir == -1 || disPos.x < 0.0f && myDir == 1)
                            {
                                directionState = true;
                            }
                        }
                        else
                        {
                            directionState = true;
                        }

                        if (directionState)
                        {
                            // Unlike the direction rule, the distance rule applies only with a
                            // chance of skillDistanceCheck percent.
                            int distanceRand = Random.Range(0, 100);
                            bool distanceState = true;
                            if (distanceRand < skillDistanceCheck)
                            {
                                if (distanceX < skillDistanceMinX || distanceX > skillDistanceMaxX ||
                                    distanceY < skillDistanceMinY || distanceY > skillDistanceMaxY)
                                {
                                    distanceState = false;
                                }
                            }

                            if (distanceState)
                            {
                                myCharacter.UseSkill();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Predicts the position after time seconds from the Rigidbody2D velocity: at (1,0) moving at
    /// (5,0), a time of 0.1 gives (1.5,0). The character must have a Rigidbody2D.
    /// </summary>
    Vector2 GetCharacterPos(Character character, float time)
    {
        return (Vector2)character.transform.position + character.GetComponent<Rigidbody2D>().velocity * time;
    }
}
