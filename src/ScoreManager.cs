/*
 * Turns gameplay messages into scored events and achievement triggers for one scene-wide score
 * component. On Start it takes the ScoreKeeper instance and registers its game object with
 * OldMessage on several channels. Its handlers then choose a type, variant, caption and point
 * value for each stunt, kill, capture, pickup, orb or damage event and pass it to ScoreEvent.
 * ScoreEvent applies the universal multiplier and a 500000 cap, hands the event to the keeper,
 * checks combo and total achievements, and shows the caption through SliderManager. The last
 * accepted jump is shared with EnemyKilled to detect jump kills, and Score_ComboDone resets the
 * raptor capture counter. OnGUI draws running combos as meters, and CalculateBonuses awards named
 * bonuses from level scores and records.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[AddComponentMenu("Global/Score Manager")]
public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Multiplies every point value in ScoreEvent before the 500000 cap. The constructor sets it to
    /// 1, so by default points pass through unchanged.
    /// </summary>
    public float scoreUniversalMultiply;

    /// <summary>
    /// Distinct catcher objects that have received a raptor, compared with ArrayList.Contains; the
    /// achievement check in MessageCatcher reads its count.
    /// </summary>
    private ArrayList usedCatchers;

    /// <summary>
    /// Raptor captures counted by MessageCatcher; Score_ComboDone sets it back to zero once no
    /// other combo is running.
    /// </summary>
    private int raptorCaptureCombo;

    /// <summary>
    /// Time.time of the last jump StuntJump accepted. It drives the 1.5 s debounce there and the
    /// 0.25 s jumpkill window in EnemyKilled.
    /// </summary>
    private float lastJump;

    /// <summary>
    /// Message of the last accepted jump, read by EnemyKilled for airtime and distance.
    /// </summary>
    private MessageStuntJump lastJumpMessage;

    private ScoreKeeper keeper;

    public static ScoreManager use;

    public ScoreManager()
    {
        this.scoreUniversalMultiply = 1f;
        this.usedCatchers = new ArrayList();
        this.raptorCaptureCombo = 0;
        this.lastJump = 0f;
    }

    /// <summary>
    /// Publishes this instance through the static field during Awake, so other scripts can reach it
    /// before any Start runs.
    /// </summary>
    public void Awake()
    {
        use = this;
    }

    public void Start()
    {
        this.keeper = ScoreKeeper.instance;
        // With no keeper, the error is logged and no channels are registered, so the handlers here
        // are not wired up through OldMessage.
        if (!this.keeper)
        {
            Debug.LogError("ScoreManager can't find the ScoreKeeper");
        }
        else
        {
            // Gives the keeper this game object.
            this.keeper.manager = this.gameObject;
            OldMessage.instance.Listen("enemy", this.gameObject);
            OldMessage.instance.Listen("stunt", this.gameObject);
            OldMessage.instance.Listen("chain", this.gameObject);
            OldMessage.instance.Listen("catcher", this.gameObject);
            OldMessage.instance.Listen("jeep", this.gameObject);
            OldMessage.instance.Listen("orbs", this.gameObject);
            OldMessage.instance.Listen("profile", this.gameObject);
            OldMessage.instance.Listen("gameloop", this.gameObject);
        }
    }

    /// <summary>
    /// Resets raptorCaptureCombo only when no combo other than the finished one still has a
    /// positive count. The finished combo is skipped by reference, so its own count does not
    /// matter.
    /// </summary>
    public void Score_ComboDone(ScoreCombo combo)
    {
        var otherComboRunning = false;
        ScoreCombo[] combos = this.keeper.combos;
        checked
        {
            for (int i = 0; i < combos.Length; i++)
            {
                ScoreCombo scoreCombo = combos[i];
                if (scoreCombo != combo && scoreCombo.currentCombo > 0)
                {
                    otherComboRunning = true;
                }
            }
            if (!otherComboRunning)
            {
                this.raptorCaptureCombo = 0;
            }
        }
    }

    public void NewGame()
    {
        this.keeper.NewGame();
    }

    /// <summary>
    /// Draws each active combo as a "meter" box whose width follows its remaining time, below 10
    /// units of space.
    /// </summary>
    public void OnGUI()
    {
        GUI.matrix = Global.instance.guiMatrix;
        GUI.skin = Global.instance.defaultSkin;
        GUILayout.Space(10f);
        checked
        {
            ScoreCombo[] combos = this.keeper.combos;
            for (int i = 0; i < combos.Length; i++)
            {
                var scoreCombo = combos[i];
                if (scoreCombo.currentTime > 0f)
                {
                    GUI.backgroundColor = scoreCombo.color;
                    // The time is clamped to 0.5..maxDisplay, so every visible meter has some
                    // width and none exceeds 256. With maxDisplay 6, a time of 3 gives 3/6*256 =
                    // 128; a time of 0.2 is raised to 0.5 and gives about 21.3.
                    float width = (Mathf.Clamp(scoreCombo.currentTime, 0.5f, scoreCombo.maxDisplay) / scoreCombo.maxDisplay) * 256f;
                    GUILayout.Box(string.Format("{0}x {1}", scoreCombo.currentCombo, scoreCombo.name), "meter", GUILayout.Width(width));
                }
            }
        }
    }

    /// <summary>
    /// Awards bonuses from the level total, per-type level scores and records. In each stunt, kill,
    /// capture and orb pair, the else-if gives only the higher tier.
    /// </summary>
    public void CalculateBonuses()
    {
        var total = this.keeper.scoresLevel.total;
        // The pacifism bonus needs a zero raptor kill record and a level total above 200000.
        if (RecordKeeper.use.GetValue("Total Raptor Kills") == 0f && total > 200000)
        {
            this.keeper.Bonus("pacifism");
        }
        if (RecordKeeper.use.GetValue("Total Raptor Kills") > 10)
        {
            this.keeper.Bonus("extinction");
        }
        if (this.keeper.scoresLevel.GetScoreForType("stunt") > 250000)
        {
            this.keeper.Bonus("elite-stunter");
        }
        else if (this.keeper.scoresLevel.GetScoreForType("stunt") > 100000)
        {
            this.keeper.Bonus("stunter");
        }
        if (this.keeper.scoresLevel.GetScoreForType("kill") > 75000)
        {
            this.keeper.Bonus("elite-killer");
        }
        else if (this.keeper.scoresLevel.GetScoreForType("kill") > 20000)
        {
            this.keeper.Bonus("killer");
        }
        if (this.keeper.scoresLevel.GetScoreForType("capture") > 200000)
        {
            this.keeper.Bonus("elite-exporter");
        }
        else if (this.keeper.scoresLevel.GetScoreForType("capture") > 35000)
        {
            this.keeper.Bonus("exporter");
        }
        if (RecordKeeper.use.GetValue("Orbs Picked Up") >= 20f)
        {
            this.keeper.Bonus("elite-collector");
        }
        else if (RecordKeeper.use.GetValue("Orbs Picked Up") >= 10f)
        {
            this.keeper.Bonus("collector");
        }
        var jeepDamage = (JeepDamage)FindObjectOfType(typeof(JeepDamage));
        // Careful driving needs a JeepDamage in the scene, a total above 100000, and
        // CountRemaining() exactly 5.
        if (total > 100000 && jeepDamage && jeepDamage.CountRemaining() == 5)
        {
            this.keeper.Bonus("careful-driving");
        }
        if (total == 0)
        {
            this.keeper.Bonus("pity");
        }
        if (total >= 1000000)
        {
            // A total of a million or more adds one to the high-scoring games record; the
            // achievement follows once its global value reaches 5.
            var dataRecord = RecordKeeper.use.AddTo("High Scoring Games");
            if (dataRecord.GetGlobal() >= 5)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(5));
            }
        }
        if (total >= 1000000)
        {
            EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(4));
        }
    }

    /// <summary>
    /// Every orb pickup adds to the record and scores 1000 points. Only the caption and variant
    /// tell fresh from old orbs.
    /// </summary>
    public void MessageOrbCollected(CollectibleOrb orb)
    {
        string variant = null;
        string text;
        RecordKeeper.use.AddTo("Orbs Picked Up");
        checked
        {
            if (!orb.collected)
            {
                // A fresh orb shows the current count plus one, and an old orb shows the count
                // unchanged.
                text = string.Format("Orb {0}/100", OrbManager.instance.CountOrbs() + 1);
                variant = "fresh";
            }
            else
            {
                text = string.Format("Old Orb ({0})", OrbManager.instance.CountOrbs());
                variant = "old";
            }
            var points = 1000;
            this.ScoreEvent("orb", variant, text, points);
        }
    }

    public void MessageJeepDamage(MessageJeepDamage message)
    {
        string variant = null;
        float score = 100;
        string text = null;
        checked
        {
            // No pieces left takes precedence over the destroyed flag, so the last piece reports
            // "brokeall" at 20000, not "gone".
            if (message.piecesLeft == 0)
            {
                score = 20000;
                text = "Trashed the Jeep!";
                variant = "brokeall";
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(12));
            }
            else if (message.destroyed)
            {
                variant = "gone";
                score = 1750;
                text = string.Format("Destroyed {0}!", message.name);
            }
            else
            {
                variant = "broke";
                score = 750;
                text = string.Format("Broken {0}!", message.name);
            }
            this.ScoreEvent("damage", variant, text, (int)score);
        }
    }

    /// <summary>
    /// Scores a catcher delivery by what was caught, then adds throw or push bonuses from the
    /// towable. The capture score and the bonus go to ScoreEvent as separate events.
    /// </summary>
    public void MessageCatcher(MessageCatcher message)
    {
        checked
        {
            if (message.raptor)
            {
                if (message.raptor.capturedAlive)
                {
                    this.ScoreEvent("capture", "raptoralive", "Live Specimen!", 75000);
                }
                else
                {
                    this.ScoreEvent("capture", "raptor", "Raptor Exported!", 35000);
                }
                RecordKeeper.use.AddTo("Total Raptors Caught");
                // Each catcher is stored once, so the count is the number of different catchers
                // used for raptors.
                if (!this.usedCatchers.Contains(message.catcher))
                {
                    this.usedCatchers.Add(message.catcher);
                }
                // The check uses equality and runs on every raptor capture, so it passes whenever
                // exactly five distinct catchers are stored.
                if (this.usedCatchers.Count == 5)
                {
                    EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(20));
                }
                this.raptorCaptureCombo++;
                // The achievement fires when the counter reaches exactly 3; Score_ComboDone resets
                // it when combos lapse.
                if (this.raptorCaptureCombo == 3)
                {
                    EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(8));
                }
            }
            else if (message.pteranodon)
            {
                RecordKeeper.use.AddTo("Total Pteranodons Caught");
                this.ScoreEvent("capture", "pteranodon", "Pteranodon Meat!", 75000);
            }
            else
            {
                this.ScoreEvent("capture", "other", message.caught.objectName + "!", message.caught.objectScore);
                if (message.caught.objectName == "Crate")
                {
                    var dataRecord = RecordKeeper.use.AddTo("Total Crates Caught");
                    // Exact equality, so this fires when the level crate count reaches 20 exactly.
                    if (dataRecord.GetLevel() == 20f)
                    {
                        EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(11));
                    }
                }
            }
            var towable = message.towable;
            if (towable)
            {
                // A throw bonus needs a recorded throw time within the last 5 s. A throw of 10
                // units scores 150*10^1.4 ≈ 3768; throws of 1 unit or less score nothing.
                if (towable.thrownTime > 0 && Time.time - towable.thrownTime < 5f)
                {
                    float distance = Vector3.Distance(towable.transform.position, towable.thrownFrom);
                    if (distance > 1f)
                    {
                        this.ScoreEvent("capture", "bonusthrow", string.Format("{0:0.0}m Throw!", distance), (int)(150f * Mathf.Pow(distance, 1.4f)));
                    }
                    // This raptor distance check is separate from the bonus check above, so it
                    // needs no bonus.
                    if (distance >= 50f && message.raptor)
                    {
                        EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(9));
                    }
                }
                else if (message.raptor && !towable.IsOnChain())
                {
                    this.ScoreEvent("capture", "bonuspush", "Pushed In!", 5000);
                }
            }
        }
    }

    public void RaptorFlying(MessageRaptorFlying message)
    {
        this.ShowText("Flying Raptor!");
    }

    public void RaptorFlyDone(MessageRaptorFlyDone message)
    {
        var dataRecord = RecordKeeper.use.AddTo("Total Raptor Airtime", message.airtime);
        checked
        {
            if (dataRecord.GetLevel() >= 30)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(13));
            }
            // The flight time is offset by 0.4 s, and shorter flights score nothing. A 2.4 s flight
            // gives 1800 * 2^1.7 ≈ 5848 points.
            this.ScoreEvent("stunt", "flyingraptor", string.Format("{0:0.0}s Flight!", message.airtime), (int)(1800f * Mathf.Pow(Mathf.Max(0f, message.airtime - 0.4f), 1.7f)));
        }
    }

    public void StuntRotation(MessageStuntRotation message)
    {
        float score = 100;
        string text = null;
        string variant;
        checked
        {
            // The thresholds are strict: exactly 720 scores as a 360 roll, exactly 360 as a 180
            // roll, and 180 or less scores nothing. For example, 540 gives "360" for 7000.
            if (message.rotationAbs > 720)
            {
                variant = "720";
                score = 20000;
                text = "Epic Roll!";
            }
            else if (message.rotationAbs > 360)
            {
                variant = "360";
                score = 7000;
                text = "Super Roll!";
            }
            else
            {
                if (message.rotationAbs <= 180)
                {
                    return;
                }
                variant = "180";
                score = 3000;
                text = "Barrel Roll!";
            }
            this.ScoreEvent("stunt", variant, text, (int)score);
        }
    }

    public void Stunt2Wheel(MessageStunt2Wheel message)
    {
        checked
        {
            // Requires an average of at least 5 distance units per second. For example, 2 s over 8
            // units gives 10 > 8, so it returns without scoring or checking the achievement.
            if (message.time * 5f > message.distance)
            {
                return;
            }
            // Only rides over 1.4 s score or update the record. The exponent comes from
            // Helpers.RemapRange with the time and the pairs 10–20 and 1.15–0.8.
            if (message.time > 1.4f)
            {
                var recordScope = RecordKeeper.use.Save("Longest 2-Wheel", message.time);
                // A banner is shown only when Save returns more than 2.
                if (recordScope > 2)
                {
                    this.ShowText("New longest 2-Wheel!");
                }
                var exponent = Helpers.RemapRange(message.time, 10f, 20f, 1.15f, 0.8f);
                this.ScoreEvent("stunt", "2wheel", string.Format("{0:0.0}s 2-Wheel!", message.time), (int)(50f + 4200f * Mathf.Pow(message.time - 0.2f, exponent)));
            }
            if (message.time >= 10f)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(3));
            }
        }
    }

    public void StuntJump(MessageStuntJump message)
    {
        checked
        {
            // A car below y = -100 is ignored here and in ScoreEvent.
            if (GameLevel.instance.playerCar.transformC.position.y < -100f)
            {
                return;
            }
            // Jumps within 1.5 s of the last accepted one are dropped without updating lastJump,
            // so the window is measured from the accepted jump.
            if (Time.time - this.lastJump < 1.5f)
            {
                return;
            }
            this.lastJump = Time.time;
            var dataRecord = RecordKeeper.use.AddTo("Total Jeep Airtime", message.airTime);
            if (dataRecord.GetLevel() >= 60f)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(2));
            }
            // Only jumps over 32 units score or update the distance records. A 52 unit jump gives
            // 22*32^1.41 ≈ 2915; just over 32 gives about 731.
            if (message.distance > 32f)
            {
                RecordKeeper.use.AddTo("Total Jump Distance", message.distance);
                RecordKeeper.use.Save("Longest Airtime", message.airTime);
                if (RecordKeeper.use.Save("Farthest Jump", message.distance) > 2)
                {
                    this.ShowText("New long jump!");
                }
                var text = $"{message.distance:0.0}m Jump!";
                var value = 22f * Mathf.Pow(message.distance - 20f, 1.41f);
                this.ScoreEvent("stunt", "jump", text, (int)value);
            }
            if (message.distance >= 150f)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(1));
            }
            // Stored after the achievement check for EnemyKilled, which pairs it with lastJump.
            this.lastJumpMessage = message;
        }
    }

    /// <summary>
    /// A raptor on the chain scores 200, or 400 when the tow end already lists more than one
    /// connection. Any other pickup keeps the initial 100.
    /// </summary>
    public void ChainConnect(MessageChainConnect message)
    {
        float score = 100;
        string text = null;
        string variant;
        var raptorController = (RaptorController)message.connectedTo.GetComponent(typeof(RaptorController));
        checked
        {
            if (raptorController)
            {
                if (message.towEnd.connected.Count > 1)
                {
                    score = 400;
                    text = "Seconds Please!";
                    variant = "second";
                }
                else
                {
                    score = 200;
                    text = "Raptor Pickup!";
                    variant = "raptor";
                }
            }
            else
            {
                text = "Pickup!";
                variant = "other";
            }
            this.ScoreEvent("pickup", variant, text, (int)score);
        }
    }

    public void MessagePteranodonDeath(MessagePteranodonDeath message)
    {
        this.ScoreEvent("kill", "pteranodon", "Holy Pterosaur!", 75000);
        RecordKeeper.use.AddTo("Total Pteranodon Kills");
    }

    /// <summary>
    /// Scores a raptor kill by the component on the killing object, then may add a throw bonus. A
    /// kill with no killer records nothing and scores nothing.
    /// </summary>
    public IEnumerator EnemyKilled(MessageRaptorDeath message)
    {
        if (!message.killedBy)
        {
            yield break;
        }
        var dataRecord = RecordKeeper.use.AddTo("Total Raptor Kills");
        if (dataRecord.GetLevel() >= 20f)
        {
            EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(10));
        }
        if (dataRecord.GetGlobal() >= 1000f)
        {
            EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(17));
        }
        var points = 500;
        string text = null;
        string variant = null;
        var towEnd = (TowEnd)message.killedBy.GetComponent(typeof(TowEnd));
        var towPiece = (TowPiece)message.killedBy.GetComponent(typeof(TowPiece));
        var raptorPiece = (RaptorPiece)message.killedBy.GetComponent(typeof(RaptorPiece));
        var car = (YCar)message.killedBy.GetComponent(typeof(YCar));
        if (car)
        {
            variant = "car";
            // The car branch yields once before testing the jump window, so it reads lastJump and
            // lastJumpMessage as they stand after the wait.
            yield return null;
            // A kill within 0.25 s of a jump with over 1 s of airtime is a jumpkill, any other a roadkill.
            if (Time.time - this.lastJump < 0.25f && this.lastJumpMessage.airTime > 1f)
            {
                // A 30 unit jump gives 40*(30+70)^1.4 = 40*631 ≈ 25238 points.
                points = checked((int)(40f * Mathf.Pow(this.lastJumpMessage.distance + 70f, 1.4f)));
                text = $"{this.lastJumpMessage.distance:0.0}m Jumpkill!";
                RecordKeeper.use.Save("Farthest Jumpkill", this.lastJumpMessage.distance);
                if (this.lastJumpMessage.distance >= 50f)
                {
                    EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(15));
                }
            }
            else if (message.epic)
            {
                points = 2000;
                text = "Epic Roadkill!";
            }
            else
            {
                points = 1000;
                text = "Roadkill!";
            }
        }
        else if (towEnd)
        {
            // A tow end still attached to a chain scores as a direct hit. A free tow end with
            // connections is two joined raptors; otherwise it is a landmine at rest or a fired
            // toss.
            if (towEnd.towChain)
            {
                if (towEnd.connected.Count > 0)
                {
                    points = 4000;
                    text = "Two for One!";
                    variant = "twotow";
                }
                else
                {
                    points = 9000;
                    text = "Clean Hit!";
                    variant = "clean";
                }
            }
            else if (towEnd.connected.Count > 0)
            {
                points = 12000;
                text = "Siamese Raptors!";
                variant = "joined";
            }
            else
            {
                float tossDistance = 0f;
                if (towEnd.rest)
                {
                    points = 2000;
                    text = "Landmined!";
                    variant = "landmine";
                }
                else
                {
                    tossDistance = Vector3.Distance(towEnd.transform.position, towEnd.firedFrom);
                    text = $"{tossDistance:0.0}m Toss!";
                    variant = "toss";
                    // A 20 unit toss gives 70*20^1.35 ≈ 3994. The 500000 cap is reached near 716
                    // units, and then the caption changes too.
                    points = checked((int)(70f * Mathf.Pow(tossDistance, 1.35f)));
                    if (tossDistance >= 100f)
                    {
                        EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(14));
                    }
                    if (points > 500000)
                    {
                        points = 500000;
                        text = "Maxmimum Toss!";
                    }
                }
                // Landmines also reach this Save, with a toss distance of 0.
                if (RecordKeeper.use.Save("Farthest Toss", tossDistance) > 2)
                {
                    this.ShowText("New farthest\ntoss!");
                }
            }
        }
        else if (towPiece)
        {
            points = 3000;
            text = "Clothesline!";
            variant = "clothesline";
        }
        else if (raptorPiece)
        {
            points = 7000;
            text = "Raptor on Raptor!";
            variant = "raptor";
        }
        else
        {
            points = 500;
            text = "Killed!";
            variant = "unknown";
        }
        var towableChild = (TowableChild)message.killedBy.GetComponent(typeof(TowableChild));
        // A recent throw adds 200 points per unit beyond the 5 unit minimum check: a 12 unit throw
        // adds 2400. It applies to every kill type, including capped tosses.
        if (towableChild && towableChild.towable.thrownTime > 0 && Time.time - towableChild.towable.thrownTime < 5f)
        {
            var throwDistance = Vector3.Distance(towableChild.towable.thrownFrom, towableChild.towable.transform.position);
            if (throwDistance > 5f)
            {
                points = checked((int)(points + throwDistance * 200f));
                this.ShowText("Throw Bonus!");
            }
        }
        this.ScoreEvent("kill", variant, text, points);
    }

    /// <summary>
    /// Returns null and shows nothing when no game is playing or the car is below y = -100; the
    /// handlers in this class ignore the return value.
    /// </summary>
    public DataScoreEvent ScoreEvent(string type, string variant, string text, int points)
    {
        if (!GameLevel.instance.gamePlaying)
        {
            return null;
        }
        if (GameLevel.instance.playerCar.transformC.position.y < -100f)
        {
            return null;
        }
        checked
        {
            // The multiplier is applied and cast to int under checked, which truncates. The cap
            // comes after, so 400000 with a 1.5 multiplier becomes 600000 and is then cut to
            // 500000.
            points = (int)(points * this.scoreUniversalMultiply);
            if (points > 500000)
            {
                points = 500000;
            }
            var dataScoreEvent = this.keeper.ScoreEvent(type, variant, points, GameLevel.instance.playerCar.transformC.position);
            // These combo checks use the combo value on the event the keeper returned.
            if (type == "stunt" && dataScoreEvent.combo >= 10)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(6));
            }
            if (type == "kill" && dataScoreEvent.combo >= 5)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(7));
            }
            if (this.keeper.scoresGame.total >= 1000000)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(4));
            }
            if (this.keeper.scoresGame.byTypeAndVariant.Count >= 10)
            {
                EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(16));
            }
            // The caption shows the points on the returned event, with thousands separators from
            // the current culture, such as "12,000" in en-US.
            text = string.Format("{0}\n{1:#,0} points!", text, dataScoreEvent.points);
            this.ShowText(text);
            return dataScoreEvent;
        }
    }

    /// <summary>
    /// Shows a slider message only while a game is playing; otherwise the text is dropped.
    /// </summary>
    public void ShowText(string text)
    {
        if (!GameLevel.instance.gamePlaying)
        {
            return;
        }
        SliderManager.instance.NewSliderEvent(new SliderData(new GUIContent(text), false, null));
    }
}
