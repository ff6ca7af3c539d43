/*
 * Drives the in-game HUD. Each frame it polls touch-control actions to tint the weapon buttons,
 * switch guns and throw grenades through GunMngr, and open the pause menu. It also exposes setters
 * that other scripts call to refresh ammo, grenades, points, shields, the blood overlay, the
 * interact prompt and the gun-swap buttons. The transient messages (gun name, not enough points,
 * no grenades, wave number, wave complete) all use one fade coroutine. Each message keeps its own
 * Coroutine handle and running flag, so a repeat call restarts its fade instead of stacking a
 * second one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchControlsKit;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public Image bloodScreen;
    [Header("Managers")]
    public GunMngr GunMngr;
    public AudioMixer AM;
    public AudioMixerSnapshot ams_pause;



    public TMP_Text pointsText;
    [Header("Points")]
    private ObscuredInt points = 0;

    [Header("Interact Button")]
    public GameObject InteractBtn;
    /// <summary>
    /// Prompt labels picked by the whichText index in the ShowInteractBtn overloads. Their
    /// visibility is set separately from InteractBtn itself.
    /// </summary>
    public GameObject[] Texts;

    [Header("Ammo")]
    public TMP_Text ammoCountText;
    public SimpleHealthBar healthBar;
    [Header("Armor")]
    public ShieldUI[] shields;

    [System.Serializable]
    public class ChangeBtn
    {
        public Image Image;
        public GameObject BtnGo;
        public TMP_Text AmmoText;
        public int gunId;
        public Color32 currentColor;
    }
    /// <summary>
    /// Indices 0 to 2 match the Gun1Btn to Gun3Btn actions and the slot passed to
    /// GunMngr.SwitchGun. currentColor is the saved tint that a button returns to when released.
    /// </summary>
    public ChangeBtn[] ChangeBtns;

    public TMP_Text greanadeCountText;

    /// <summary>
    /// Tracks whether the gun-swap buttons are shown. SetChangeGuns flips it and HideChangeGuns
    /// clears it.
    /// </summary>
    bool isChangeActive = false;

    public TMP_Text gunNameText;
    Coroutine textDisapiar;
    bool isGunNameCorRun = false;

    public TMP_Text notEnoughPointsText;
    Coroutine PointsDisapear;
    bool isPointsCorRun = false;

    public TMP_Text noGrenadesToThrow;
    Coroutine NoGrenadesDisapear;
    bool isGrenadesCorRun = false;

    public TMP_Text currentWave;
    Coroutine currentWaveDisapear;
    bool isCurrentWaveCorRun = false;

    public TMP_Text waveComplete;
    Coroutine waveCompleteDisapear;
    bool isWaveCompleteCorRun = false;

    public TMP_Text[] IncreasePointsTexts;

    public GameObject GamePlayMenu, PauseMenu, crosshair;

    // Use this for initialization
    void Start()
    {
        UpdatePoints();
    }

    // Update is called once per frame
    void Update()
    {
        #region WeaponBtns
        // Each weapon button has three phases. Down shows a pale yellow preview at alpha 180.
        // Click switches the gun and saves orange as this button's tint after resetting the others
        // to white. Up restores the saved tint, so the selected button stays orange and any other
        // button returns to white.
        if (TCKInput.GetAction("Gun1Btn", EActionEvent.Down))
        {
            ChangeColor(0, 236, 230, 0, 180);
            
        }
        if (TCKInput.GetAction("Gun1Btn", EActionEvent.Click))
        {
            GunMngr.PreSwitchGun();
            GunMngr.SwitchGun(0);
            //кнопка меняет цвет когда берем в руку
            
            ChangeColor(0, 236, 142, 0, 255, true, true);
        }
        if (TCKInput.GetAction("Gun1Btn", EActionEvent.Up))
        {
            var color = ChangeBtns[0].currentColor;
            ChangeColor(0, color.r, color.g, color.b, color.a);
        }



        if (TCKInput.GetAction("Gun2Btn", EActionEvent.Down))
        {
            ChangeColor(1, 236, 230, 0, 180);
        }
        if (TCKInput.GetAction("Gun2Btn", EActionEvent.Click))
        {
            GunMngr.PreSwitchGun();
            GunMngr.SwitchGun(1);
            ChangeColor(1, 236, 142, 0, 255, true, true);
        }
        if (TCKInput.GetAction("Gun2Btn", EActionEvent.Up))
        {
            var color = ChangeBtns[1].currentColor;
            ChangeColor(1, color.r, color.g, color.b, color.a);
        }



        if (TCKInput.GetAction("Gun3Btn", EActionEvent.Down))
        {
            ChangeColor(2, 236, 230, 0, 180);
        }
        if (TCKInput.GetAction("Gun3Btn", EActionEvent.Click))
        {
            GunMngr.PreSwitchGun();
            GunMngr.SwitchGun(2);
            ChangeColor(2, 236, 142, 0, 255, true, true);
        }
        if (TCKInput.GetAction("Gun3Btn", EActionEvent.Up))
        {
            var color = ChangeBtns[2].currentColor;
            ChangeColor(2, color.r, color.g, color.b, color.a);
        }
        #endregion

        #region Other stuff
        if (TCKInput.GetAction("SwtichWeaponBtn", EActionEvent.Down))
        {
            GunMngr.PreSwitchGun();
        }

        if (TCKInput.GetAction("GrndBtn", EActionEvent.Click))
        {
            GunMngr.ThrowGrenade();
        }

        if (TCKInput.GetAction("PauseBtn", EActionEvent.Down))
        {
            PauseMenu.SetActive(true);
            GamePlayMenu.SetActive(false);
            // Switches the audio mixer to the pause snapshot instantly, with a zero-second
            // transition.
            ams_pause.TransitionTo(0);
        }
        #endregion
    }

    public void UpdateBloodScreen(float alpha)
    {
        // Keeps the overlay's RGB and replaces only alpha, on Color's 0 to 1 scale.
        Color color = new Color(bloodScreen.color.r, bloodScreen.color.g, bloodScreen.color.b, alpha);
        bloodScreen.color = color;
    }

    public void UIAmmoUpdate(int holderAmmo, int currentAmmo, int allAmmo)
    {
        ammoCountText.text = currentAmmo + "/" + allAmmo;
        // The bar shows how much of the magazine is spent. For example, holder 30 and current 20
        // give (30-20)/30*100 ≈ 33.3.
        float ammo = (holderAmmo - currentAmmo) / (float)holderAmmo * 100;
        healthBar.UpdateBar(ammo, 100);
    }
    public void UIGrenadesUpdate(int count)
    {
        greanadeCountText.text = count.ToString();
    }

    public void ShowInteractBtn(bool isShow, int whichText, int cost)
    {
        // Shows the requested label first, then rewrites only its price.
        ShowInteractBtn(isShow, whichText);
        if (isShow)
        {
            string newPrice = Texts[whichText].GetComponent<TMP_Text>().text;

            // Keeps everything before the first '[' and appends the new cost. For example, "Ammo
            // [500]" with cost 750 becomes "Ammo [750]". With no '[' in the text, the whole text
            // is kept and "[cost]" is appended.
            string[] price = newPrice.Split('[');
            newPrice = price[0] + "[" + cost + "]";
            Texts[whichText].GetComponent<TMP_Text>().text = newPrice;
        }


    }
    public void ShowInteractBtn(bool isShow, int whichText, int cost, string name)
    {

        ShowInteractBtn(isShow, whichText);
        if (isShow)
        {
            // The Russian string uses inline TMP <font> tags, so the Latin gun name and digits use
            // one font asset and the Cyrillic words use the other.
            if (Settings.language == SystemLanguage.Russian)
            {
                Texts[whichText].GetComponent<TMP_Text>().text = "Купить " 
                    + "<font=\"Bangers SDF\">"+name+ "<font=\"BangersRu SDF\"> цена" + "<font=\"Bangers SDF\">" + ": [" + cost + "]";
            }
            else
            {
                Texts[whichText].GetComponent<TMP_Text>().text = "Buy " + name + " cost: [" + cost + "]";
            }
        }
    }
    public void ShowInteractBtn(bool isShow, int whichText)
    {
        // The overloads chain downward: hide every label, set the button, then show only the label
        // at whichText.
        ShowInteractBtn(isShow);
        Texts[whichText].SetActive(isShow);
    }
    public void ShowInteractBtn(bool isShow)
    {
        // Passing false hides every prompt label but leaves the button for the caller to set, so
        // at most one label stays visible.
        HideAllText(false);
        InteractBtn.SetActive(isShow);
    }

    public void HideAllText(bool andBtn)
    {
        foreach (GameObject g in Texts)
        {
            g.SetActive(false);
            if (andBtn)
            {
                InteractBtn.SetActive(false);
            }
        }


    }

    public int GetPoints()
    {
        return points;
    }

    public void IncresePoints(int value)
    {
        points += value;
        UpdatePoints();
        // Shows "+value" on the first inactive popup text. If every popup is already active, no
        // popup appears for this gain.
        foreach(TMP_Text t in IncreasePointsTexts)
        {
            if (!t.gameObject.activeSelf)
            {
                t.text = "+" + value;
                t.gameObject.SetActive(true);
                break;
            }
        }
    }

    public void DecresePoints(int value)
    {
        points -= value;
        UpdatePoints();
    }

    void UpdatePoints()
    {
        pointsText.text = points.ToString();
    }


    /// <summary>
    /// When isReset is true, every button is painted and saved as white before button id is tinted,
    /// so the chosen one stands out. When isSave is true, the tint is stored so the Up handler can
    /// restore it.
    /// </summary>
    public void ChangeColor(int id, byte r, byte g, byte b, byte a = 255, bool isSave = false, bool isReset = false)
    {
        if (isReset)
        {
            foreach (ChangeBtn i in ChangeBtns)
            {
                i.currentColor = new Color32(255, 255, 255, 255);
                i.Image.color = i.currentColor;
            }
        }
        Color32 newColor = new Color32(r, g, b, a);
        ChangeBtns[id].Image.color = newColor;
        if (isSave)
        {
            ChangeBtns[id].currentColor = newColor;
        }
    }
    public void HideChangeGuns()
    {
        if (isChangeActive)
        {
            isChangeActive = false;
        }
        foreach (ChangeBtn x in ChangeBtns)
        {
            x.BtnGo.SetActive(false);
        }
    }

    /// <summary>
    /// Without isUpdating, each call toggles visibility: the first call shows the buttons and the
    /// next call hides them. With isUpdating set to true, the current state is kept and the visible
    /// buttons are refreshed. Icon, currentAmmo, allAmmo and gunsIds are read in parallel up to
    /// gunsCount, which must not exceed any of their lengths or ChangeBtns.
    /// </summary>
    public void SetChangeGuns(int gunsCount, Sprite[] Icon, int[] currentAmmo, int[] allAmmo, int[] gunsIds, bool isUpdating = false)
    {
        //входит true, когда обновляем оружия которые уже лежат в кнопках
        if (!isUpdating)
        {
            if (!isChangeActive)
            {
                isChangeActive = true;
            }
            else
            {
                isChangeActive = false;
            }
        }
        if (!isChangeActive)
        {
            foreach (ChangeBtn x in ChangeBtns)
            {
                x.BtnGo.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < gunsCount; i++)
            {
                var currentBtn = ChangeBtns[i];
                currentBtn.BtnGo.SetActive(true);
                currentBtn.Image.sprite = Icon[i];
                currentBtn.AmmoText.text = currentAmmo[i] + "/" + allAmmo[i];
                currentBtn.gunId = gunsIds[i];
            }
        }
    }

    #region Тексты в у верх экрана
    public void GunNameDisapear(string txt, float time)
    {
        // The text changes at once, and the fade restarts from full opacity on every call.
        gunNameText.text = txt;
        if (!isGunNameCorRun)
        {
            textDisapiar = StartCoroutine(TextDisapear(gunNameText, time, 0));
            isGunNameCorRun = true;
        }
        else
        {
            if (textDisapiar != null)
            {
                StopCoroutine(textDisapiar);
            }
            textDisapiar = StartCoroutine(TextDisapear(gunNameText, time, 0));
        }
    }
    public void NotEnoughPointsDisapear(float time)
    {
        // The points and grenade warnings share screen space, so any fade already running for
        // either one is cancelled first.
        CheckTextOverlap();
        if (!isPointsCorRun)
        {
            PointsDisapear = StartCoroutine(TextDisapear(notEnoughPointsText, time, 1));
            isPointsCorRun = true;
        }
        else
        {
            if (PointsDisapear != null)
            {
                StopCoroutine(PointsDisapear);
            }
            PointsDisapear  = StartCoroutine(TextDisapear(notEnoughPointsText, time, 1));
        }
    }

    public void NotEnoughGrenadesDisapear(float time)
    {
        CheckTextOverlap();
        if (!isGrenadesCorRun)
        {
            NoGrenadesDisapear = StartCoroutine(TextDisapear(noGrenadesToThrow, time, 2));
            isGrenadesCorRun = true;
        }
        else
        {
            if (NoGrenadesDisapear != null)
            {
                StopCoroutine(NoGrenadesDisapear);
            }
            NoGrenadesDisapear = StartCoroutine(TextDisapear(noGrenadesToThrow, time, 2));
        }
    }

    public void CurrentWaveDisapear(int wave, float time)
    {
        
        if (Settings.language == SystemLanguage.Russian)
        {
            currentWave.text = "<font=\"Bangers SDF\">" +wave + "<font=\"BangersRu SDF\"> волна";
        }
        else
        {
            currentWave.text = wave + " wave";
        }
       
        if (!isCurrentWaveCorRun)
        {
            currentWaveDisapear = StartCoroutine(TextDisapear(currentWave, time, 3));
            isCurrentWaveCorRun = true;
        }
        else
        {
            if (currentWaveDisapear != null)
            {
                StopCoroutine(currentWaveDisapear);
            }
            currentWaveDisapear = StartCoroutine(TextDisapear(currentWave, time, 3));
        }
    }
    public void CompleteWaveDisapear(float time)
    {
        if (!isWaveCompleteCorRun)
        {
            waveCompleteDisapear = StartCoroutine(TextDisapear(waveComplete, time, 4));
            isWaveCompleteCorRun = true;
        }
        else
        {
            if (waveCompleteDisapear != null)
            {
                StopCoroutine(waveCompleteDisapear);
            }
            waveCompleteDisapear = StartCoroutine(TextDisapear(waveComplete, time, 4));
        }
    }
    #endregion

    /// <summary>
    /// Sets the text fully opaque, then lowers alpha about every 0.017 s until it is nearly
    /// transparent. While Time.timeScale is 0, WaitForSeconds does not advance, so fades stall
    /// during pause. The r, g and b channels are multiplied by 255 because Color stores 0 to 1
    /// floats and Color32 takes bytes.
    /// </summary>
    IEnumerator TextDisapear(TMP_Text textObject, float time, int whatCor)
    {
        textObject.color = new Color32((byte)(textObject.color.r * 255), (byte)(textObject.color.g * 255), (byte)(textObject.color.b * 255), 255);
        float x = 0;
        // The step size spreads 255 across time/0.017 ticks. For example, time 1 gives about 58.8
        // ticks and a step of about 4.34 alpha per tick.
        float add = 255 / (time / 0.017f);
        while (x < 255)
        {
            textObject.color = new Color32((byte)(textObject.color.r * 255), (byte)(textObject.color.g * 255), (byte)(textObject.color.b * 255), (byte)(255 - x));
            x += add;
            // Color.a of 0.1 is alpha byte 25 or lower (25/255 ≈ 0.098). The fade then snaps to 0
            // and ends instead of running to the final tick.
            if (textObject.color.a <= 0.1f)
            {
                textObject.color = new Color32((byte)(textObject.color.r * 255), (byte)(textObject.color.g * 255), (byte)(textObject.color.b * 255), 0);
                break;
            }
            yield return new WaitForSeconds(0.017f);
        }
        // whatCor identifies which message's running flag to clear. The numbers 0 to 4 match the
        // values passed by the five message methods above.
        switch (whatCor)
        {
            case 0:
                isGunNameCorRun = false;
                break;
            case 1:
                isPointsCorRun = false;
                break;
            case 2:
                isGrenadesCorRun = false;
                break;
            case 3:
                isCurrentWaveCorRun = false;
                break;
            case 4:
                break;
            default:
                Debug.Log("в корутине что то не то");
                break;
        }


    }

    void CheckTextOverlap()
    {
        // Zeroes the alpha of the interrupted text and clears its flag, so the caller then starts
        // a fresh fade.
        if (isPointsCorRun || isGrenadesCorRun)
        {
            if (PointsDisapear != null)
            {
                StopCoroutine(PointsDisapear);
                notEnoughPointsText.color = new Color32((byte)(notEnoughPointsText.color.r * 255), (byte)(notEnoughPointsText.color.g * 255), (byte)(notEnoughPointsText.color.b * 255), 0);
                isPointsCorRun = false;
            }
            if (NoGrenadesDisapear != null)
            {
                StopCoroutine(NoGrenadesDisapear);
                noGrenadesToThrow.color = new Color32((byte)(noGrenadesToThrow.color.r * 255), (byte)(noGrenadesToThrow.color.g * 255), (byte)(noGrenadesToThrow.color.b * 255), 0);
                isGrenadesCorRun = false;
            }
        }
    }

    public void UpdateShields(int count)
    {
        // Every shield is broken first, then the first count shields are refilled. For example,
        // count 2 with three shields leaves indices 0 and 1 full. count must not exceed
        // shields.Length.
        foreach(var go in shields)
        {
            go.BreakShield();
        }
        if(count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            shields[i].FillShield();
        }
    }

    public void SwithCrooshair(bool what)
    {
        crosshair.SetActive(what);
    }
    
}
