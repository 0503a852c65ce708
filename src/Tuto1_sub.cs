/*
 * Animates a tutorial results screen: Update ticks once every framerate frames, raising each
 * counter by one toward its maximum and writing them into two NGUI labels. When enough ticks pass,
 * or Skip is called, the labels show the maximums and AnimEnd raises OnShowEnd one second later.
 */
using UnityEngine;


public class Tuto1_sub : MonoBehaviour
{
    public UILabel AwardCount;
    public UILabel RewardCount;
    float tricks = 0;
    float ticks = 0;
    float targets = 0;
    float checkpoints = 0;
    float rabbits = 0;
    float xfp = 0;
    float gold = 0;
    float xp = 0;
    public float tricksMax;
    public float targetsMax;
    public float checkpointsMax;
    public float rabbitsMax;
    public float xfpMax;
    public float goldMax;
    public float xpMax;
    bool RunAwardAnim = false;
    float framerate = 30;
    float animstep;
    float framerateBlocker = 0;

    public delegate void VoidDelegate();

    public VoidDelegate OnShowEnd;


    // Use this for initialization
    void Start()
    {
        RunAwardAnim = true;
    }

    /// <summary>
    /// Left-pads to three characters: 5 gives "005" and 12 gives "012"; longer strings pass through
    /// unchanged.
    /// </summary>
    string Format3(float flt)
    {
        string strcount = flt.ToString();
        if (3 - strcount.Length > 0)
            for (int i = 0; i <= 3 - strcount.Length; strcount = "0" + strcount, i++)
                ;
        return strcount;
    }

    // Update is called once per frame
    void Update()
    {
        //Award counter
        if (RunAwardAnim)
        {
            // Counts frames, not seconds, so the tick pace follows the frame rate.
            framerateBlocker++;
            if (framerateBlocker >= framerate)
            {
                if (ticks < 6)
                {
                    ticks++;
                    animstep++;
                }
                if (tricks < tricksMax)
                    tricks++;
                if (targets < targetsMax)
                    targets++;
                if (checkpoints < checkpointsMax)
                    checkpoints++;
                if (rabbits < rabbitsMax)
                    rabbits++;
                if (animstep == 3)
                {
                    // Reached on the third tick, however many rabbits there are: it lifts animstep
                    // to 4 and cuts ticks to every 2 frames, and tick 6 reaches 7.
                    animstep++;
                    framerate = 2;
                }
                if (xfp < xfpMax)
                    xfp++;
                if (gold < goldMax)
                    gold++;
                if (xp < xpMax)
                    xp++;
                AwardCount.text = tricks + "\n" + targets + "\n" + checkpoints;
                RewardCount.text = Format3(xfp) + "<xfps2> " + Format3(gold) + " <gold> " + Format3(xp) + " <xp>";
                framerateBlocker = 0;
                // Without that extra step animstep stops at 6, and only Skip ends the display.
                if (animstep == 7)
                {
                    RunAwardAnim = false;
                    Skip();
                }
            }
        }
    }

    public void Skip()
    {
        DB_Debug.AddLogError("Skip");
        RunAwardAnim = false;
        AwardCount.text = tricksMax + "\n" + targetsMax + "\n" + checkpointsMax;
        RewardCount.text = Format3(xfpMax) + "<xfps2> " + Format3(goldMax) + " <gold> " + Format3(xpMax) + " <xp>";
        // Invoke finds AnimEnd by name, so renaming it breaks this delayed call.
        Invoke("AnimEnd", 1.0f);
    }

    public void AnimEnd()
    {
        DB_Debug.AddLogError("AnimEnd");
        if (OnShowEnd != null)
        {
            OnShowEnd();
        }
    }
}
