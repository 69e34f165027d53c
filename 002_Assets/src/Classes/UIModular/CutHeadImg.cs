/*
 * Lets the player pick a square region of a loaded picture and capture it from the screen.
 * OpenFile loads an image file into HeadTexture, sizes it and calls InitMask to place the square
 * MaskSprite over it. OnGUI then turns mouse presses into dragging the mask through MoveSprite, or
 * resizing it from the MaskTop handle, keeping it inside the texture's bounds. The OK button
 * starts DoScreenShot, which reads the screen pixels under the mask once the frame has rendered
 * and then hides the panel. The touch flags and the values captured at press time are state shared
 * between the press, drag and release steps of OnGUI.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CutHeadImg : MonoBehaviour {

    /// <summary>
    /// Shows the loaded picture. The code treats its bounds as plus and minus half its width and
    /// height around its local origin, and those bounds clamp the mask.
    /// </summary>
    public UITexture HeadTexture;

    public GameObject btn_Ok;

    public GameObject btn_Exit;

    /// <summary>
    /// Square crop area. The code treats its local position as its lower-left corner and adds width
    /// and height to reach the opposite edges.
    /// </summary>
    public GameObject MaskSprite;

    /// <summary>
    /// Resize handle. Pressing on it switches OnGUI into resizing, and DoScreenShot takes its
    /// screen position as the crop's far corner.
    /// </summary>
    public GameObject MaskTop;

    public GameObject MaskBottom;

    /// <summary>
    /// Follows the pointer while the button is held, so the pointer can be read in the same local
    /// space as the mask.
    /// </summary>
    public GameObject MousePoint;

    /// <summary>
    /// Scratch transform that MoveSprite uses to turn a world position into local coordinates.
    /// </summary>
    public GameObject TempPoint;

    private bool IsTouchMove = false;

    private bool IsTouchTop = false;

    private bool IsTouchBot = false;

    private bool IsTouch = false;

    /// <summary>
    /// World offset from the mask's position to the pointer at press. It lets the mask keep its
    /// grip point while dragged instead of jumping to the pointer.
    /// </summary>
    private float deltaX;

    private float deltaY;

    /// <summary>
    /// Pointer local position and mask size captured at press; resizing measures the drag relative
    /// to these.
    /// </summary>
    private float TouchLocalX;

    private float TouchLocalY;

    private int TouchWidth;

    private int TouchHeight;

    private float TouchTopX = 0;

    private float TouchTopY = 0;

    /// <summary>
    /// Set by the first Awake only; later instances leave it pointing at the first.
    /// </summary>
    private static CutHeadImg _instance;

    private string DataPath = string.Empty;

    public static CutHeadImg Instance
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
         // Folder that OpenFile copies the chosen image into before loading it.
         DataPath = Application.persistentDataPath;

        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_Exit;
        }

        if (btn_Ok != null)
        {
            UIEventListener.Get(btn_Ok).onClick = Callback_OK;
        }
    }

    void Update()
    { 

    }

    /// <summary>
    /// Press, drag and release are handled in that order within one call. A press therefore applies
    /// its first drag step at once, and a release clears the flags after the last step.
    /// </summary>
    void OnGUI()
    {
        if (Input.GetMouseButtonDown(0))
        {
            IsTouch = true;

            MousePoint.transform.position = new Vector3(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y,0);

            TouchLocalX = MousePoint.transform.localPosition.x;

            TouchLocalY = MousePoint.transform.localPosition.y;

            TouchWidth = MaskSprite.GetComponent<UIWidget>().width;

            TouchHeight = MaskSprite.GetComponent<UIWidget>().height;

            TouchTopX = MousePoint.transform.localPosition.x + MaskSprite.GetComponent<UIWidget>().width;

            TouchTopY = MousePoint.transform.localPosition.y + MaskSprite.GetComponent<UIWidget>().height;

            // The object under the pointer at press picks the mode: the mask body drags and
            // MaskTop resizes. Anywhere else, only MousePoint follows the pointer.
            if (UICamera.hoveredObject == MaskSprite)
            {              
                    IsTouchMove = true;

                    deltaX = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x - MaskSprite.transform.position.x;

                    deltaY = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y - MaskSprite.transform.position.y;

            }

            else if (UICamera.hoveredObject == MaskTop)
            {
                IsTouchTop = true;
            }

            else if (UICamera.hoveredObject == MaskBottom)
            {
                IsTouchBot = true;
            }

        }

        if (IsTouch)
        {

            MousePoint.transform.position = new Vector3(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);
        }

        if (IsTouchMove)
        {
            MoveSprite(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x - deltaX, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y - deltaY);
        }


        else if (IsTouchTop)
        {

            float touch_localx = MousePoint.transform.localPosition.x - TouchLocalX;

            float touch_localy = MousePoint.transform.localPosition.y - TouchLocalY;

            // The larger of the x and y drag distances drives both sides, so the mask stays
            // square. Dragging down or left gives a negative change, which shrinks it.
            float change = (touch_localx > touch_localy ? touch_localx : touch_localy);

            float texturex_button = -this.HeadTexture.GetComponent<UIWidget>().width / 2;

            float texturey_button = -this.HeadTexture.GetComponent<UIWidget>().height / 2;

            float texturex_top = this.HeadTexture.GetComponent<UIWidget>().width / 2;

            float texturey_top = this.HeadTexture.GetComponent<UIWidget>().height / 2;

            // The new side is applied only if the mask's far corner stays inside the texture;
            // otherwise the mask grows to the nearest top or right edge. Example: texture 800x600
            // (bounds 400, 300), mask at (-400, -300), side 600, change 50. Then 650 - 300 exceeds
            // 300, so the side becomes min(800, 600) = 600.
            if ((TouchWidth + (int)change + MaskSprite.transform.localPosition.x <= texturex_top) && (TouchHeight + (int)change + MaskSprite.transform.localPosition.y <= texturey_top))
            {
                MaskSprite.GetComponent<UIWidget>().width = TouchWidth + (int)change;

                MaskSprite.GetComponent<UIWidget>().height = TouchHeight + (int)change;
            }

            else
            {
                float deltax = texturex_top - MaskSprite.transform.localPosition.x;
                float deltay = texturey_top - MaskSprite.transform.localPosition.y;

                float final = (deltax < deltay ? deltax : deltay);

                MaskSprite.GetComponent<UIWidget>().width = (int)final;

                MaskSprite.GetComponent<UIWidget>().height = (int)final;

            }
        }

        // Release clears every mode, so the next press starts fresh.
        if (Input.GetMouseButtonUp(0))
        {
            IsTouchMove = false;

            IsTouchTop = false;

            IsTouchBot = false;

            IsTouch = false;
        }
    }

    public void OpenFile(string filename)
    {
        byte[] bytes=File.ReadAllBytes(filename);

        File.WriteAllBytes(DataPath + "/temp.jpg", bytes);

        WWW www = new WWW("file://" + DataPath + "/temp.jpg");

        while (!www.isDone) { }

        HeadTexture.mainTexture = www.texture;

        int width = www.texture.width;

        int height = www.texture.height;

        www.Dispose();
            

        // Pictures within 800 on both sides are scaled so the longer side becomes 800; 400x600
        // gives 533x800 with integer division. Pictures within 1000 keep their size. Larger ones
        // are scaled so the longer side becomes 1000; 2000x1500 gives 1000x750. Squares take the
        // width branch and come out equal.
        if (width <= 800 && height <= 800)
        {
            if (height > width)
            {
                HeadTexture.height = 800;

                HeadTexture.width = width * 800 / height;
            }

            else
            {
                HeadTexture.width = 800;

                HeadTexture.height = height * 800 / width;
            }
        }
        else if (width <= 1000 && height <= 1000)
        {
            
            HeadTexture.width = width;

            HeadTexture.height = height;
        }

        else if (height > width)
        {
            HeadTexture.height = 1000;

            HeadTexture.width = width * 1000 / height;
        }

        else
        {
            HeadTexture.width = 1000;

            HeadTexture.height = height * 1000 / width;
        }

        // The mask is reset to fit the newly sized texture.
        InitMask();

    }



    void Callback_OK(GameObject go)
    {
        StartCoroutine(DoScreenShot());
       
    }

    void CallBack_Exit(GameObject go)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }

    /// <summary>
    /// Makes the mask the largest square that fits the texture and puts it at the texture's
    /// lower-left corner. For 533x800 the side is 533, at local (-266, -400).
    /// </summary>
    void InitMask()
    {
        int side = HeadTexture.width > HeadTexture.height ? HeadTexture.height : HeadTexture.width;

        MaskSprite.GetComponent<UIWidget>().width = side;

        MaskSprite.GetComponent<UIWidget>().height = side;

        float x = -this.HeadTexture.GetComponent<UIWidget>().width / 2;

        float y = -this.HeadTexture.GetComponent<UIWidget>().height / 2;

        MaskSprite.transform.localPosition = new Vector3(x, y,0);

    }

    /// <summary>
    /// Crops by screen position, so whatever is drawn over the mask area ends up in the image.
    /// </summary>
    private IEnumerator DoScreenShot()
    {
        float btnX = -this.HeadTexture.GetComponent<UIWidget>().width / 2;

        float btnY = -this.HeadTexture.GetComponent<UIWidget>().height / 2;

        float topX = this.HeadTexture.GetComponent<UIWidget>().width / 2;

        float topY = this.HeadTexture.GetComponent<UIWidget>().height / 2;


        // The capture rectangle comes from two screen points: the mask's lower-left corner and
        // MaskTop, which is taken as the opposite corner.
        float left = UICamera.currentCamera.WorldToScreenPoint(MaskSprite.transform.position).x;

        float Top = UICamera.currentCamera.WorldToScreenPoint(MaskSprite.transform.position).y;

        float width = UICamera.currentCamera.WorldToScreenPoint(MaskTop.transform.position).x - left;

        float height = UICamera.currentCamera.WorldToScreenPoint(MaskTop.transform.position).y - Top;

        // The handle is hidden before the frame renders, so it is not part of the capture.
        MaskTop.SetActive(false);

        Rect rect = new Rect(left, Top, width, height);

        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height,TextureFormat.RGB24,false);

        // ReadPixels copies from the rendered screen, so it must wait until this frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();

        screenShot.ReadPixels(rect, 0, 0);

        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG();

        Destroy(screenShot);

        UIManage.Instance.HidePanel(this.gameObject);
    }

    /// <summary>
    /// Moves the mask toward world point (x, y) one axis at a time, clamping each axis so the mask
    /// stays within the texture. Example: texture width 800 (bounds ±400) and mask width 600. A
    /// target local x of -300 fits (-300 + 600 ≤ 400) and is used; a target of 0 is clamped to 400
    /// - 600 = -200.
    /// </summary>
    private void MoveSprite(float x, float y)
    {
        float maskx1 = -this.HeadTexture.GetComponent<UIWidget>().width / 2;
        float masky1 = -this.HeadTexture.GetComponent<UIWidget>().height / 2;
        float maskx2 = this.HeadTexture.GetComponent<UIWidget>().width / 2;
        float masky2 = this.HeadTexture.GetComponent<UIWidget>().height / 2;

        // TempPoint converts the world target into local units that can be compared with the
        // texture bounds.
        TempPoint.transform.position = new Vector3(x, y, 0);


        float tempx = TempPoint.transform.localPosition.x;

        float tempy = TempPoint.transform.localPosition.y;

        if (tempx >= maskx1 && (tempx + MaskSprite.GetComponent<UIWidget>().width) <= maskx2)
        {
            MaskSprite.transform.position = new Vector3(x, MaskSprite.transform.position.y, 0);
        }

        else if (tempx < maskx1)
        {
            MaskSprite.transform.localPosition = new Vector3(maskx1, MaskSprite.transform.localPosition.y);
        }

        else
        {
            MaskSprite.transform.localPosition = new Vector3(maskx2 - MaskSprite.GetComponent<UIWidget>().width, MaskSprite.transform.localPosition.y);
        }

        if (tempy >= masky1 && (tempy + MaskSprite.GetComponent<UIWidget>().height) <= masky2)
        {
            MaskSprite.transform.position = new Vector3(MaskSprite.transform.position.x, y, 0);
        }

        else if (tempy < masky1)
        {
            MaskSprite.transform.localPosition = new Vector3(MaskSprite.transform.localPosition.x, masky1);
        }

        else
        {
            MaskSprite.transform.localPosition = new Vector3(MaskSprite.transform.localPosition.x, masky2 - MaskSprite.GetComponent<UIWidget>().height);
        }
    }
}
