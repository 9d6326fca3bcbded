/*
 * Plays the start, win and lose UI by scrubbing Animator states by hand. Animator speed is zeroed,
 * and while enabled, Update advances progress by frame time and picks a state and normalized time
 * from executionType. StartPlay runs the intro. Finish stores the collected counts, sets the
 * indicators and picks the win or lose sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public bool reset;
    public byte gemsMax;
    public byte crownMax;
    public byte boxMax;

    public byte gems;
    public byte boxes;
    public byte crowns;

    public float percentage;

    [Space]
    public Text finalPercentage;
    public Text maxGems;
    public Text maxBoxes;
    public Text gemsAmount;
    public Text boxesAmount;
    public Text levelName;
    public Text levelAuthor;
    public Slider finalProgress;

    public GameObject[] crownIndicators;
    public GameObject[] crown1;
    public GameObject[] crown2;
    public GameObject crown3;
    public GameObject gemsIndicators;
    public GameObject boxesIndicators;

    [Space]
    public Animator anim;

    byte executionType;
    float progress;
    AnimationCurve asd;

    // Start is called before the first frame update
    void Start()
    {
        anim.speed = 0;
        anim.Play("UI_Start", 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (reset)
        {
            progress = 0;
            reset = false;
            this.enabled = false;
            return;
        }
        progress += Time.deltaTime;

        if (executionType == 1)
        {
            // progress*4 plays UI_Start over a quarter second, after which the component disables
            // itself.
            anim.Play("UI_Start", 0, progress*4);
            if(progress > 0.25f)
            {
                this.enabled = false;
            }
        }
        else if(executionType == 2)
        {
            // On a win p is 2.25 + 0.25 = 2.5, so the counters ramp between 2.5 and 3.5 seconds.
            float p = Mathf.Lerp(1, 2.25f, (1f));
            p += 0.25f;
            float k = Mathf.Clamp(progress/2, 0, .375f);

            float waitP = 1;
            float waitK = 0.5f;

            // UI_Win holds at 0.375 from 0.75 seconds. Normally it resumes after 3.5 seconds,
            // reaching 1 at 5. With no crowns or gems it resumes after 2.5 seconds, jumping to
            // 0.75 and reaching 1 at 3.
            if(crownMax == 0 && gemsMax == 0 )
            {
                waitP = 0;
                waitK = 2.5f; 
            }

            if (progress > p + waitP)
            {
                k = Mathf.Clamp(((progress - (p + 1f) + waitK)/ 2), .375f, 1);
            }
            anim.Play("UI_Win", 0, k);

            // The percent text and slider fill from 0 to 100% between 1 and 2.25 seconds.
            finalPercentage.text = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress) * 100, 0, 100).ToString("0") + "%";

            finalProgress.value = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress), 0, 1);

            // Counters ramp toward the maximum but are capped at the collected amount, so 3 of 5
            // gems stops at 3 after 60% of the ramp.
            gemsAmount.text = Mathf.Clamp(Mathf.InverseLerp(p, p + 1, progress) * gemsMax, 0, gems).ToString("0");
            boxesAmount.text = Mathf.Clamp(Mathf.InverseLerp(p, p + 1, progress) * boxMax, 0, boxes).ToString("0");

        }
        else if(executionType == 3)
        {
            // On a loss, higher percentages start the counters later: 60% gives p = 1.75 + 0.25 =
            // 2.0. The percent display stops at the reached value.
            float p = Mathf.Lerp(1, 2.25f, (percentage / 100f));
            p += 0.25f;
            float k = Mathf.Clamp(progress/2f, 0, 1);
            anim.Play("UI_Lose", 0, k);

            finalPercentage.text = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress) * 100, 0, percentage).ToString("0") + "%";
            finalProgress.value = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress), 0, percentage/100f);

            gemsAmount.text = Mathf.Clamp(Mathf.InverseLerp(p, p+1, progress) * gemsMax, 0, gems).ToString("0");
            boxesAmount.text = Mathf.Clamp(Mathf.InverseLerp(p, p+1, progress) * boxMax, 0, boxes).ToString("0");
        }
    }

    public void StartPlay(bool restart = false)
    {
        if (restart)
        {
            anim.Play("UI_Start", 0, 0);
            return;
        }
        executionType = 1;
        progress = 0;
        this.enabled = true;
    }

    public void Finish(byte ucrowns, byte ugems, byte uboxes, float percent = 100)
    {
        crowns = ucrowns;
        gems = ugems;
        boxes = uboxes;
        maxGems.text = gemsMax.ToString();
        maxBoxes.text = boxMax.ToString();
        
        crownIndicators[0].SetActive(crownMax == 1);
        crownIndicators[1].SetActive(crownMax == 2);
        crownIndicators[2].SetActive(crownMax == 3);

        gemsIndicators.SetActive(gemsMax > 0);
        boxesIndicators.SetActive(boxMax > 0);

        percentage = percent;

        for(int i = 0; i < crown1.Length; i++)
        {
            crown1[i].SetActive(crowns >= 1);
        }

        for (int i = 0; i < crown2.Length; i++)
        {
            crown2[i].SetActive(crowns >= 2);
        }

        // Exactly 100 selects the win sequence (2); anything else selects the lose sequence (3).
        executionType = byte.Parse(((percent == 100)? 2 : 3).ToString());
        crown3.SetActive(crowns >= 3);
        progress = 0;
        this.enabled = true;
    }

    public void SetLevelInfo(string name)
    {
        // The literal "null" leaves the current name text unchanged.
        if (name != "null")
        {
            levelName.text = name;
        }
    }
}
