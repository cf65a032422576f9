/*
 * Runs a menu screen where clicks, taps or console keys pick tagged objects and send them a Use
 * message. A "Button" hit is deferred: Transition locks input, OnGUI fades a black overlay in and
 * then calls Use on theButton, and Update lowers the audio volume meanwhile. Scenes open with a
 * fade from black unless isLeaderboard is set.
 */
using System;
using UnityEngine;

[Serializable, RequireComponent(typeof(AudioSource))]
public class TitleScreen : MonoBehaviour
{
    /// <summary>
    /// When set, Update subtracts redSpd from the AudioSource volume every frame, so the fade speed
    /// follows frame rate.
    /// </summary>
    public bool redVol;
    public float redSpd;
    public bool trans;
    public bool transIn;
    public float alphaFadeIn;
    public float alphaFadeValue;
    public GameObject theButton;
    public Texture2D blackTexture;
    public bool OUYA;
    public GameObject O;
    public GameObject U;
    public GameObject Y;
    public GameObject A;
    public bool isTouch;
    public bool isLeaderboard;
    /// <summary>
    /// Cleared by Transition, so once a button is chosen no further input is handled, including the
    /// Android back key.
    /// </summary>
    private bool canTrans;

    public TitleScreen()
    {
        OUYA = true;
        canTrans = true;
    }
    public void Awake()
    {
        if (!OUYA)
            Screen.SetResolution(800, 480, false);
        canTrans = true;
        transIn = true;
        trans = false;
        alphaFadeValue = 0f;
        // Starting above 1 holds the screen black briefly: at 0.4 per second of deltaTime the
        // value needs 0.25 s to reach 1 and 2.75 s to reach 0.
        alphaFadeIn = 1.1f;
        if (isLeaderboard)
        {
            transIn = false;
            trans = false;
        }
        if (Input.multiTouchEnabled)
            isTouch = true;
    }

    public void Update()
    {
        if (canTrans)
        {
            // On Android the back button arrives as Escape.
            if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
                Application.Quit();
            if (!trans)
            {
                if (isTouch)
                    Touchy();
                else
                    Mouse();
                if (OUYA)
                    Ouya();
            }
        }
        if (redVol)
            audio.volume -= redSpd;
    }

    public void Mouse()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = default(RaycastHit);
            Debug.DrawRay(ray.origin, ray.direction * 100, Color.cyan);
            if (Physics.Raycast(ray, out hit, 100))
            {
                // Button-tagged hits restore normal time and start the fade, with Use delayed
                // until OnGUI completes it, while btnToggle hits get Use at once with no fade.
                if (hit.collider.tag == "Button")
                {
                    Time.timeScale = 1;
                    theButton = hit.collider.gameObject;
                    Transition();
                }
                if (hit.collider.tag == "btnToggle")
                {
                    theButton = hit.collider.gameObject;
                    theButton.SendMessage("Use");
                }
            }
        }
    }

    public void Touchy()
    {
        if (Input.touchCount > 0)
        {
            // Every touch that began this frame is tested, so two taps in one frame can both act,
            // and the later one's object ends up in theButton.
            for (int c = 0; c < Input.touchCount; c++)
            {
                if (Input.GetTouch(c).phase == TouchPhase.Began)
                {
                    Ray ray = camera.ScreenPointToRay(Input.GetTouch(c).position);
                    RaycastHit hit = default(RaycastHit);
                    Debug.DrawRay(ray.origin, ray.direction * 100, Color.cyan);
                    if (Physics.Raycast(ray, out hit, 100))
                    {
                        if (hit.collider.tag == "Button")
                        {
                            Time.timeScale = 1;
                            theButton = hit.collider.gameObject;
                            Transition();
                        }
                        if (hit.collider.tag == "btnToggle")
                        {
                            theButton = hit.collider.gameObject;
                            theButton.SendMessage("Use");
                        }
                    }
                }
            }
        }
    }

    public void OnGUI()
    {
        if (trans)
        {
            // OnGUI can run several times per frame, once per GUI event, so the alpha steps that
            // many times; at 0.9 per second it turns opaque after about 1.1 s of summed deltaTime.
            alphaFadeValue += Mathf.Clamp01(Time.deltaTime * 0.9f);
            GUI.color = new Color(0f, 0f, 0f, alphaFadeValue);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackTexture);
            // trans is not reset here, so Use is sent again on each later OnGUI call while the
            // overlay stays opaque.
            if (alphaFadeValue >= 1)
                theButton.SendMessage("Use");
        }
        if (transIn)
        {
            alphaFadeIn -= Mathf.Clamp01(Time.deltaTime * 0.4f);
            GUI.color = new Color(0f, 0f, 0f, alphaFadeIn);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackTexture);
            if (alphaFadeIn <= 0)
                transIn = false;
        }
    }

    public void Transition()
    {
        canTrans = false;
        trans = true;
        redVol = true;
    }

    /// <summary>
    /// Unlike clicks, console keys send Use immediately with no fade and need no receiver, and the
    /// Button tag only adds the time-scale reset.
    /// </summary>
    public void Ouya()
    {
        // Each key works through a named input button or the lowercase keyboard letter, and only
        // when its object is assigned, so several keys can fire in one frame.
        if ((Input.GetButtonDown("O") || Input.GetKeyDown("o")) && O)
        {
            theButton = O;
            if (theButton.tag == "Button")
            {
                Time.timeScale = 1;
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
            }
            else
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
        }
        if ((Input.GetButtonDown("U") || Input.GetKeyDown("u")) && U)
        {
            theButton = U;
            if (theButton.tag == "Button")
            {
                Time.timeScale = 1;
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
            }
            else
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
        }
        if ((Input.GetButtonDown("Y") || Input.GetKeyDown("y")) && Y)
        {
            theButton = Y;
            if (theButton.tag == "Button")
            {
                Time.timeScale = 1;
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
            }
            else
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
        }
        if ((Input.GetButtonDown("A") || Input.GetKeyDown("a")) && A)
        {
            theButton = A;
            if (theButton.tag == "Button")
            {
                Time.timeScale = 1;
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
            }
            else
                theButton.SendMessage("Use", SendMessageOptions.DontRequireReceiver);
        }
    }
}
