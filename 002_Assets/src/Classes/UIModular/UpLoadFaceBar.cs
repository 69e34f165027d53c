/*
 * Animates a timed progress bar for an upload in fixed steps. SetLoad sets the state and shows the
 * panel. Update then grows Bar while loading, fills it quickly once told it is done, and hides the
 * panel again.
 */
using UnityEngine;

public class UpLoadFaceBar : MonoBehaviour {

    private static UpLoadFaceBar _instance;

    public GameObject Bar;

    public GameObject Panel;

    public GameObject Lable;

    private float mFrameTime = 0.0f;

    public int maxLength = 290;

    private int IsLoad = (int)DefineFactory.IsLoad.IsNone;

    public float deltaTime = 0.10f;

    public static UpLoadFaceBar Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
    
    }

    void Update()
    {
        mFrameTime += Time.deltaTime;

        // One step runs once at least deltaTime has passed, and whole intervals are consumed. For
        // example, 0.25 s with a 0.1 s step leaves 0.05 s and advances the bar only once.
        int nFrame = (int)(mFrameTime / deltaTime);

        if (nFrame > 0)
        {
            mFrameTime = mFrameTime - nFrame * deltaTime;

            int bar_len = Bar.GetComponent<UIWidget>().width;

            if (IsLoad == (int)DefineFactory.IsLoad.IsLoading)
            {
                 
                  // While loading, the bar creeps 5 per step and stops below maxLength - 10. With
                  // 290 it halts at 280 and shows 96%.
                  if (bar_len < maxLength - 10)
                  {
                      Bar.GetComponent<UIWidget>().width = bar_len + 5;
                  }
                   
                  Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / maxLength).ToString() + "%";
            }

            else if (IsLoad == (int)DefineFactory.IsLoad.IsFinish)
            {
                // After finish, the bar jumps 20 per step. Once it reaches maxLength - 20 or more,
                // it resets to 0, hides the panel and returns to idle.
                if (bar_len < (maxLength - 20))
                {
                    Bar.GetComponent<UIWidget>().width = bar_len + 20;
                }

                 else
                 {
                     Bar.GetComponent<UIWidget>().width = 0;

                     Panel.SetActive(false);

                     IsLoad = (int)DefineFactory.IsLoad.IsNone;
                 }

                 Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / maxLength).ToString() + "%";
            }
        }

    }

    public void SetLoad(int load)
    {
        IsLoad = load;

        Panel.SetActive(true);
    }
}
