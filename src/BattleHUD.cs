/*
 * Runs the battle overlay for two fighters: health bars with a fading damage segment, shield
 * icons, name labels, floating damage numbers, a red screen flash with corner vignettes, and a
 * short blood-splash camera. Awake caches scene objects by name, and Start hides the short-lived
 * ones and lays out the HUD from GameMaster's screen-edge distances. SetP1StartHealth and
 * SetP2StartHealth must run before the other health and shield setters, because those divide by
 * the start and shield values stored there. The setters only record targets and reset timers.
 * Update then moves each running animation forward by Time.deltaTime until its timer reaches its
 * end, and clears its flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//BattleHUD.cs

// This component handles the display of player IDs and health points in the
// battle scenario. When a player is damaged, there is a timed animation
// where the health damage fades out at a rate that depends on the damage taken.
// This component assumes that the prefab of the battle HUD was not modified!
public class BattleHUD : MonoBehaviour {
    private Transform tr;
    private Camera cam;
    private Camera uiCam;
    private int gore;
    private Transform p1HealthTr;
    private Transform p2HealthTr;
    private Transform p1HealthBar;
    private Transform p2HealthBar;
    private Transform p1HealthDamage;
    private Transform p2HealthDamage;
    private int p1StartHealth;
    private int p2StartHealth;
    private int p1CurHealth;
    private int p2CurHealth;
    /// <summary>
    /// Health shown after the previous health call. The gap between this and the new health sets
    /// the width of the fading damage segment.
    /// </summary>
    private int p1LastHealth;
    private int p2LastHealth;
    private Vector3 p1HealthBarScale = Vector3.one;
    private Vector3 p2HealthBarScale = Vector3.one;
    /// <summary>
    /// Local position of the damage segment. Only x changes; y stays 0.
    /// </summary>
    private Vector2 p1HealthDamagePos = new Vector2(0.06f, 0);
    private Vector2 p2HealthDamagePos = new Vector2(0.06f, 0);
    private Vector3 p1HealthDamageScale = Vector3.one;
    private Vector3 p2HealthDamageScale = Vector3.one;
    /// <summary>
    /// x position of the damage segment when health is full. It is scaled by the remaining health
    /// fraction, so the segment starts where the shrunken bar ends.
    /// </summary>
    private float healthDamageMaxXPos = 2.16f;
    private float healthDamageMinXPos;
    private int p1ShieldHealth;
    private int p2ShieldHealth;
    private SpriteRenderer[] shieldHealthSr = new SpriteRenderer[2];
    [SerializeField] private Sprite[] shieldHealthSprite = new Sprite[4];
    private TextMesh p1Name;
    private TextMesh p2Name;
    private bool p1Updating;
    private bool p2Updating;
    private float p1UpdateTimer;
    private float p2UpdateTimer;
    private float p1UpdateSpeed = 1f;
    private float p2UpdateSpeed = 1f;
    /// <summary>
    /// Width 0 with the other axes kept at 1. Update lerps the damage segment toward this, so the
    /// segment narrows to nothing.
    /// </summary>
    private Vector3 noDamageScale = new Vector3(0, 1, 1);
    private Transform p1Torso;
    private Transform p2Torso;
    private Transform p1RTorso;
    private Transform p2RTorso;
    private bool p1DmgTexting;
    private bool p2DmgTexting;
    private float p1DmgTextTimer;
    private float p2DmgTextTimer;
    private float p1DmgTextSpeed = 3f;
    private float p2DmgTextSpeed = 3f;
    private Vector3 p1DmgTextStartPos;
    private Vector3 p1DmgTextEndPos;
    private Vector3 p2DmgTextStartPos;
    private Vector3 p2DmgTextEndPos;
    private Transform p1DmgTextTr;
    private TextMesh p1DmgText;
    private Transform p2DmgTextTr;
    private TextMesh p2DmgText;
    /// <summary>
    /// Damage text goes from opaque red to the same red at zero alpha, so it fades out while it
    /// rises.
    /// </summary>
    private Color dmgTextClrO = new Color(1, 0, 0, 1);
    private Color dmgTextClrT = new Color(1, 0, 0, 0);
    private bool vignetting;
    private Vector3 vignetteScale = Vector3.one;
    private float vignetteStartFx;
    private float vignetteFx;
    private float vignetteTimer;
    private Transform[] vignetteTr = new Transform[4];
    private SpriteRenderer[] vignette = new SpriteRenderer[4];
    private Transform[] bloodSplatterTr = new Transform[4];
    private SpriteRenderer[] bloodSplatter = new SpriteRenderer[4];
    /// <summary>
    /// Resting vignette tint. The red screen blends toward heavyVignetteClr and back, and
    /// Vignette(false, ...) restores this colour at alpha 0.7.
    /// </summary>
    private Color vignetteClr = new Color(0, 0.1f, 0.1f, 0.7f);
    private Color heavyVignetteClr = new Color(0.1f, 0, 0, 0.9f);
    private Color bloodSplatterClr = new Color(1, 0, 0, 0.5f);
    private SpriteRenderer redScreen;
    private bool redScreening;
    private float redScreenTimer;
    private Color redScreenClr = new Color(1, 1, 1, 0.65f);
    private Color transparentClr = new Color(1, 1, 1, 0);

    private Transform bloodSplatterCam;
    private Animator bloodSplatterCamAnim;
    /// <summary>
    /// Scratch eased value shared by each animation block in Update. Each block recomputes it
    /// before use, so no value carries over between blocks.
    /// </summary>
    private float t;

    //***GET CACHE COMPONENTS & SET VARIABLES
    private void Awake () {
        tr = GetComponent<Transform>();
        // GameObject.Find returns only active objects, so every object looked up here must be
        // active in the scene when Awake runs.
        cam = GameObject.Find("Camera").GetComponent<Camera>();
        uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        p1HealthTr = tr.Find("P1Health").GetComponent<Transform>();
        p2HealthTr = tr.Find("P2Health").GetComponent<Transform>();
        p1HealthBar = tr.Find("P1Health/HealthBarParent/HealthBar").GetComponent<Transform>();
        p2HealthBar = tr.Find("P2Health/HealthBarParent/HealthBar").GetComponent<Transform>();
        p1HealthDamage = tr.Find("P1Health/HealthBarParent/HealthDamage").GetComponent<Transform>();
        p2HealthDamage = tr.Find("P2Health/HealthBarParent/HealthDamage").GetComponent<Transform>();
        shieldHealthSr[0] = p1HealthTr.Find("ShieldHealth").GetComponent<SpriteRenderer>();
        shieldHealthSr[1] = p2HealthTr.Find("ShieldHealth").GetComponent<SpriteRenderer>();
        p1Name = p1HealthTr.Find("Name").GetComponent<TextMesh>();
        p2Name = p2HealthTr.Find("Name").GetComponent<TextMesh>();
        p1DmgTextTr = GameObject.Find("P1DmgText").GetComponent<Transform>();
        p2DmgTextTr = GameObject.Find("P2DmgText").GetComponent<Transform>();
        p1DmgText = p1DmgTextTr.GetComponent<TextMesh>();
        p2DmgText = p2DmgTextTr.GetComponent<TextMesh>();
        p1Torso = GameObject.Find("P1").GetComponent<Transform>().Find("Torso");
        p2Torso = GameObject.Find("P2").GetComponent<Transform>().Find("Torso");
        p1RTorso = GameObject.Find("P1Ragdoll").GetComponent<Transform>().Find("Torso");
        p2RTorso = GameObject.Find("P2Ragdoll").GetComponent<Transform>().Find("Torso");

        for (int i = 0; i < vignette.Length; i++) {
            vignetteTr[i] = GameObject.Find("Vignette" + i).GetComponent<Transform>();
            vignette[i] = vignetteTr[i].GetComponent<SpriteRenderer>();
            bloodSplatterTr[i] = GameObject.Find("BloodSplatter" + i).GetComponent<Transform>();
            bloodSplatter[i] = bloodSplatterTr[i].GetComponent<SpriteRenderer>();
            // Each splatter is deactivated only after it has been found, because Find could not
            // locate it once it is inactive.
            bloodSplatterTr[i].gameObject.SetActive(false);
        }

        bloodSplatterCam = GameObject.Find("BloodSplatterCam").GetComponent<Transform>();
        bloodSplatterCamAnim = bloodSplatterCam.GetComponent<Animator>();
        redScreen = GameObject.Find("RedScreen").GetComponent<SpriteRenderer>();
    }//Awake

    //***HUD SET UP
    private void Start () {
        // Any gore option above 0 lets BloodSplatterCam show the splash. 0 or less turns it off.
        gore = GameMaster.instance.option[(int)OPTION_TYPES.GORE];
        // The damage texts were found active in Awake and are hidden here until a hit shows them.
        p1DmgTextTr.gameObject.SetActive(false);
        p2DmgTextTr.gameObject.SetActive(false);
        SetHUDAspectPositions();
        // Passing false resets the four vignettes to their resting colour and 2.5 scale.
        Vignette(false, 0, false, 0);
        bloodSplatterCam.gameObject.SetActive(false);
        redScreen.gameObject.SetActive(false);
    }//Start

    //***UPDATE DMG TEXT, HEALTH BARS, & VIGNETTE
    private void Update () {
        if (p1Updating) {
            // The timer runs from 0 to 1 at p1UpdateSpeed per second. Clamping to 1 makes the last
            // frame land exactly on the empty segment, and the next frame takes the else branch
            // and stops the animation.
            if (p1UpdateTimer < 1) {
                p1UpdateTimer += p1UpdateSpeed * Time.deltaTime;
                if (p1UpdateTimer > 1) p1UpdateTimer = 1;
                // Lerps from the damage width set in SetP1Health down to zero width. Example:
                // width 0.3 with speed 2.4 reaches 0 after about 0.42 s.
                p1HealthDamage.localScale = Vector3.Lerp(p1HealthDamageScale, noDamageScale, p1UpdateTimer);
            }
            else {
                p1Updating = false;
            }
        }//update p1
        if (p2Updating) {
            if (p2UpdateTimer < 1) {
                p2UpdateTimer += p2UpdateSpeed * Time.deltaTime;
                if (p2UpdateTimer > 1) p2UpdateTimer = 1;
                p2HealthDamage.localScale = Vector3.Lerp(p2HealthDamageScale, noDamageScale, p2UpdateTimer);
            }
            else {
                p2Updating = false;
            }
        }//update p2
        if (p1DmgTexting) {
            if (p1DmgTextTimer < 1) {
                p1DmgTextTimer += p1DmgTextSpeed * Time.deltaTime;
                if (p1DmgTextTimer > 1) p1DmgTextTimer = 1;
                t = p1DmgTextTimer;
                // Smoothstep eases the motion in and out. Example: timer 0.25 gives 0.15625 and
                // 0.5 gives 0.5. At speed 3 the text finishes in about 0.33 s; a critical hit at
                // speed 1 takes 1 s.
                t = t * t * (3.0f - 2.0f * t);
                p1DmgTextTr.position = Vector3.Lerp(p1DmgTextStartPos, p1DmgTextEndPos, t);
                // The text shrinks from 1.3 to 0.8 while it rises 0.3 units and fades.
                p1DmgTextTr.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one * 0.8f, t);
                p1DmgText.color = Color.Lerp(dmgTextClrO, dmgTextClrT, t);
            }
            else {
                p1DmgTexting = false;
                // Hiding the text at the end keeps it from staying on screen after it has faded.
                p1DmgTextTr.gameObject.SetActive(false);
            }
        }//p1 dmg text
        if (p2DmgTexting) {
            if (p2DmgTextTimer < 1) {
                p2DmgTextTimer += p2DmgTextSpeed * Time.deltaTime;
                if (p2DmgTextTimer > 1) p2DmgTextTimer = 1;
                t = p2DmgTextTimer;
                t = t * t * (3.0f - 2.0f * t);
                p2DmgTextTr.position = Vector3.Lerp(p2DmgTextStartPos, p2DmgTextEndPos, t);
                p2DmgTextTr.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one * 0.8f, t);
                p2DmgText.color = Color.Lerp(dmgTextClrO, dmgTextClrT, t);
            }
            else {
                p2DmgTexting = false;
                p2DmgTextTr.gameObject.SetActive(false);
            }
        }//p2 dmg text
        if (redScreening) {
            // First phase: the timer climbs from 0 to 0.5 at 3 per second, which takes about 0.17
            // s. Doubling it maps this half to an eased 0 to 1, which brings in the red overlay
            // and grows and darkens the vignettes.
            if (redScreenTimer < 0.5f) {
                redScreenTimer += 3f * Time.deltaTime;
                if (redScreenTimer > 0.5f) redScreenTimer = 0.5f;
                t = redScreenTimer * 2f;
                t = t * t * (3.0f - 2.0f * t);
                redScreen.color = Color.Lerp(transparentClr, redScreenClr, t);
                //for vignette too
                for (int i = 0; i < vignette.Length; i++) {
                    vignetteTr[i].localScale = Vector3.Lerp(Vector3.one * 2.5f, Vector3.one * 4f, t);
                    vignette[i].color = Color.Lerp(vignetteClr, heavyVignetteClr, t);
                }
            }
            else if (redScreenTimer < 1) {
                // Second phase: the timer climbs from 0.5 to 1 at 0.25 per second, which takes 2
                // s. Then -1 + timer*2 maps 0.5 to 0 and 1 to 1, so the overlay and vignettes ease
                // back to their resting values.
                redScreenTimer += 0.25f * Time.deltaTime;
                if (redScreenTimer > 1) redScreenTimer = 1;
                t = -1 + redScreenTimer * 2;
                t = t * t * (3.0f - 2.0f * t);
                redScreen.color = Color.Lerp(redScreenClr, transparentClr, t);
                //for vignette too
                for (int i = 0; i < vignette.Length; i++) {
                    vignetteTr[i].localScale = Vector3.Lerp(Vector3.one * 4f, Vector3.one * 2.5f, t);
                    vignette[i].color = Color.Lerp(heavyVignetteClr, vignetteClr, t);
                }
            }
            else {
                // Both phases are done. The vignettes end at 2.5 scale and the resting colour, and
                // the overlay is hidden.
                redScreening = false;
                redScreen.gameObject.SetActive(false);
            }
        }//red screen vignette
    }//Update

    //***SETTERS & INFO SHARE
    //set health
    public void SetP1Health(int _health, int _hitType, int _damage, bool _showDmgText = true) {
        // The new health is stored first. Both branches then compare it against p1LastHealth,
        // which holds the value from the call before.
        p1CurHealth = _health;
        if (p1CurHealth > 0) {
            // Text appears only when health actually dropped. A heal or an unchanged value still
            // updates the bar but shows no number.
            if (_showDmgText && p1LastHealth - p1CurHealth > 0) {
                p1DmgTextTr.gameObject.SetActive(true);
                p1DmgTexting = true;
                p1DmgTextTimer = 0f;
                p1DmgTextStartPos = p1Torso.position;
                // The torso's world position is turned into a screen point by the game camera and
                // back into a world point by the UI camera, so the text draws in UI space over the
                // fighter.
                p1DmgTextStartPos = cam.WorldToScreenPoint(p1DmgTextStartPos);
                p1DmgTextStartPos = uiCam.ScreenToWorldPoint(p1DmgTextStartPos);
                p1DmgTextTr.position = p1DmgTextStartPos;
                p1DmgTextEndPos = p1DmgTextStartPos;
                p1DmgTextEndPos.y += 0.3f;
                p1DmgTextTr.localScale = Vector3.one * 1.3f;
                // The hit type sets the label and how long it stays on screen: type 1 takes about
                // 0.33 s, type 2 about 0.5 s, and type 3 takes 1 s and adds the blood splash.
                if (_hitType == 1) {
                    p1DmgText.text = "-" + _damage;
                    p1DmgTextSpeed = 3f;
                }
                else if (_hitType == 2) {
                    p1DmgText.text = "-" + _damage;
                    p1DmgTextSpeed = 2f;
                }
                else if (_hitType == 3) {
                    p1DmgText.text = "Critical!\n-" + _damage;
                    p1DmgTextSpeed = 1f;
                    BloodSplatterCam(p1DmgTextStartPos);
                }
                else {//0 = no damage
                    p1DmgText.text = "";
                    p1DmgTextSpeed = 2f;
                }
            }
            // Example: start 100, last 100, new 70 gives bar width 0.7, damage segment x 2.16*0.7
            // = 1.512 and damage width 30/100 = 0.3.
            p1HealthBarScale.x = (float)p1CurHealth / (float)p1StartHealth;
            p1HealthBar.localScale = p1HealthBarScale;
            p1HealthDamagePos.x = healthDamageMaxXPos * p1HealthBarScale.x;
            p1HealthDamage.localPosition = p1HealthDamagePos;
            p1HealthDamageScale.x = (float)(p1LastHealth - p1CurHealth) / (float)p1StartHealth;
            p1HealthDamage.localScale = p1HealthDamageScale;
            // Only living updates advance p1LastHealth. After a death the stored value stays at
            // the last positive health.
            p1LastHealth = _health;
        }
        else {//EXECUTED!!!
            if (_showDmgText) {
                p1DmgTextTr.gameObject.SetActive(true);
                p1DmgTexting = true;
                p1DmgTextTimer = 0f;
                // A defeated fighter's text is placed over the ragdoll torso, not the fighter's
                // normal torso.
                p1DmgTextStartPos = p1RTorso.position;
                p1DmgTextStartPos = cam.WorldToScreenPoint(p1DmgTextStartPos);
                p1DmgTextStartPos = uiCam.ScreenToWorldPoint(p1DmgTextStartPos);
                p1DmgTextTr.position = p1DmgTextStartPos;
                p1DmgTextEndPos = p1DmgTextStartPos;
                p1DmgTextEndPos.y += 0.3f;
                p1DmgTextTr.localScale = Vector3.one * 1.3f;
                if (_hitType == 4) {
                    p1DmgText.text = "-" + _damage;
                    BloodSplatterCam(p1DmgTextStartPos);
                }
                else {
                    p1DmgText.text = "Critical\n-" + _damage;
                    BloodSplatterCam(p1DmgTextStartPos);
                }
                p1DmgTextSpeed = 2f;
            }
            p1HealthBarScale.x = 0;
            p1HealthBar.localScale = p1HealthBarScale;
            p1HealthDamagePos.x = 0;
            p1HealthDamage.localPosition = p1HealthDamagePos;
            // The whole remaining health becomes the damage segment, and it starts at x 0 because
            // the bar is empty.
            p1HealthDamageScale.x = (float)(p1LastHealth) / (float)p1StartHealth;
            p1HealthDamage.localScale = p1HealthDamageScale;
        }
        p1Updating = true;
        p1UpdateTimer = 0f;
        // Bigger losses fade more slowly: a width of 0.3 gives speed 2.4, a full bar gives speed 1
        // (1 s), and no loss gives speed 3.
        p1UpdateSpeed = 3f - (p1HealthDamageScale.x * 2f);

    }//SetP1Health
    /// <summary>
    /// Mirrors SetP1Health for the second fighter, using the P2 fields, torso, ragdoll and damage
    /// text.
    /// </summary>
    public void SetP2Health(int _health, int _hitType, int _damage, bool _showDmgText = true) {
        p2CurHealth = _health;
        if (p2CurHealth > 0) {
            if (p2LastHealth - p2CurHealth > 0 && _showDmgText) {
                p2DmgTextTr.gameObject.SetActive(true);
                p2DmgTexting = true;
                p2DmgTextTimer = 0f;
                p2DmgTextStartPos = p2Torso.position;
                p2DmgTextStartPos = cam.WorldToScreenPoint(p2DmgTextStartPos);
                p2DmgTextStartPos = uiCam.ScreenToWorldPoint(p2DmgTextStartPos);
                p2DmgTextTr.position = p2DmgTextStartPos;
                p2DmgTextEndPos = p2DmgTextStartPos;
                p2DmgTextEndPos.y += 0.3f;
                p2DmgTextTr.localScale = Vector3.one * 1.3f;
                if (_hitType == 1) {
                    p2DmgText.text = "-" + _damage;
                    p2DmgTextSpeed = 3f;
                }
                else if (_hitType == 2) {
                    p2DmgText.text = "-" + _damage;
                    p2DmgTextSpeed = 2f;
                }
                else if (_hitType == 3) {
                    p2DmgText.text = "Critical!\n-" + _damage;
                    p2DmgTextSpeed = 1f;
                    BloodSplatterCam(p2DmgTextStartPos);
                }
                else {//0 = no damage
                    p2DmgText.text = "";
                    p2DmgTextSpeed = 2f;
                }
            }
            p2HealthBarScale.x = (float)p2CurHealth / (float)p2StartHealth;
            p2HealthBar.localScale = p2HealthBarScale;
            p2HealthDamagePos.x = healthDamageMaxXPos * p2HealthBarScale.x;
            p2HealthDamage.localPosition = p2HealthDamagePos;
            p2HealthDamageScale.x = (float)(p2LastHealth - p2CurHealth) / (float)p2StartHealth;
            p2HealthDamage.localScale = p2HealthDamageScale;
            p2LastHealth = _health;
        }
        else {//EXECUTED!!!
            if (_showDmgText) {
                p2DmgTextTr.gameObject.SetActive(true);
                p2DmgTexting = true;
                p2DmgTextTimer = 0f;
                p2DmgTextStartPos = p2RTorso.position;
                p2DmgTextStartPos = cam.WorldToScreenPoint(p2DmgTextStartPos);
                p2DmgTextStartPos = uiCam.ScreenToWorldPoint(p2DmgTextStartPos);
                p2DmgTextTr.position = p2DmgTextStartPos;
                p2DmgTextEndPos = p2DmgTextStartPos;
                p2DmgTextEndPos.y += 0.3f;
                p2DmgTextTr.localScale = Vector3.one * 1.3f;
                if (_hitType == 4) {
                    p2DmgText.text = "-" + _damage;
                    BloodSplatterCam(p2DmgTextStartPos);
                }
                else {
                    p2DmgText.text = "Critical\n-" + _damage;
                    BloodSplatterCam(p2DmgTextStartPos);
                }
                p2DmgTextSpeed = 2f;
            }
            p2HealthBarScale.x = 0;
            p2HealthBar.localScale = p2HealthBarScale;
            p2HealthDamagePos.x = 0;
            p2HealthDamage.localPosition = p2HealthDamagePos;
            p2HealthDamageScale.x = (float)(p2LastHealth) / (float)p2StartHealth;
            p2HealthDamage.localScale = p2HealthDamageScale;
        }
        p2Updating = true;
        p2UpdateTimer = 0f;
        // Same speed rule as player 1: 3 minus twice the damage width.
        p2UpdateSpeed = 3f - (p2HealthDamageScale.x * 2f);
    }//SetP2Health
    //set shield health
    public void SetShieldHealth(int _p, int _shieldHealth, bool _firstTime = false) {
        // Any value of _p other than 1 updates the second fighter's icon.
        if (_p == 1) {
            if (_firstTime) {
                // The first call stores the full shield value that later calls divide by.
                p1ShieldHealth = _shieldHealth;
                if (_shieldHealth <= 0) {
                    shieldHealthSr[0].sprite = null;
                    return;
                }
            }
            // The ratio is taken against the shield value given on the first call, so _firstTime
            // must come first. No shield left shows no icon, also for a fighter who started
            // without one.
            float scale = (float)_shieldHealth / (float)p1ShieldHealth;
            if (_shieldHealth <= 0) {
                shieldHealthSr[0].sprite = null;
            }
            else if (scale <= 0.25f) {
                shieldHealthSr[0].sprite = shieldHealthSprite[3];
            }
            else if (scale <= 0.5f) {
                shieldHealthSr[0].sprite = shieldHealthSprite[2];
            }
            else if (scale <= 0.75f) {
                shieldHealthSr[0].sprite = shieldHealthSprite[1];
            }
            else {
                shieldHealthSr[0].sprite = shieldHealthSprite[0];
            }
        }
        else {
            if (_firstTime) {
                p2ShieldHealth = _shieldHealth;
                if (_shieldHealth <= 0) {
                    shieldHealthSr[1].sprite = null;
                    return;
                }
            }
            float scale = (float)_shieldHealth / (float)p2ShieldHealth;
            if (_shieldHealth <= 0) {
                shieldHealthSr[1].sprite = null;
            }
            else if (scale <= 0.25f) {
                shieldHealthSr[1].sprite = shieldHealthSprite[3];
            }
            else if (scale <= 0.5f) {
                shieldHealthSr[1].sprite = shieldHealthSprite[2];
            }
            else if (scale <= 0.75f) {
                shieldHealthSr[1].sprite = shieldHealthSprite[1];
            }
            else {
                shieldHealthSr[1].sprite = shieldHealthSprite[0];
            }
        }
    }//SetShieldHealth
    //set starting health
    public void SetP1StartHealth(int _startHealth, int _curHealth, int _shieldHealth) {
        // The current health is copied into both the current and last fields, so the SetP1Health
        // call at the end sees no loss, shows no text and draws a full-width bar with an empty
        // damage segment.
        p1StartHealth = _startHealth;
        p1CurHealth = _curHealth;
        p1LastHealth = _curHealth;
        p1ShieldHealth = _shieldHealth;
        // -1 also leaves the icon empty once SetShieldHealth stores it and takes its zero-or-less
        // return.
        if (p1ShieldHealth == -1) {
            shieldHealthSr[0].sprite = null;
        }
        SetShieldHealth(1, p1ShieldHealth, true);
        SetP1Health(p1CurHealth, 0, 0);
    }//SetP1StartHealth
    /// <summary>
    /// Same set-up as for player 1, for the second fighter's bar and shield icon.
    /// </summary>
    public void SetP2StartHealth(int _startHealth, int _curHealth, int _shieldHealth) {
        p2StartHealth = _startHealth;
        p2CurHealth = _curHealth;
        p2LastHealth = _curHealth;
        p2ShieldHealth = _shieldHealth;
        if (p2ShieldHealth == -1) {
            shieldHealthSr[1].sprite = null;
        }
        SetShieldHealth(2, p2ShieldHealth, true);
        SetP2Health(p2CurHealth, 0, 0);
    }//SetP2StartHealth
    //set player info
    public void SetPlayerInfo(int _pl, string _name) {
        // Values other than 1 or 2 change no label.
        if (_pl == 1) p1Name.text = _name;
        else if (_pl == 2) p2Name.text = _name;
    }//SetPlayerInfo
    //toggle HUD
    public void ToggleHUD(bool _tog) {
        // Only the two health groups are switched. Damage text, vignettes and the red screen keep
        // their own state.
        p1HealthTr.gameObject.SetActive(_tog);
        p2HealthTr.gameObject.SetActive(_tog);
    }//ToggleHUD
    //blood splatter cam
    private void BloodSplatterCam(Vector2 _pos) {
        // The splash runs only when the gore option read in Start is above 0.
        if (gore > 0) {
            bloodSplatterCam.gameObject.SetActive(true);
            // The Vector3 passed in becomes this Vector2, which drops z, so the splash camera is
            // placed at z 0.
            bloodSplatterCam.position = _pos;
            bloodSplatterCamAnim.SetTrigger("on");
            // Each splash restarts the half-second timer, so an earlier one can't cut it short.
            if (bloodSplatterEnum != null) StopCoroutine(bloodSplatterEnum);
            bloodSplatterEnum = StartCoroutine(BloodSplatterCamEnum());
        }
    }//BloodSplatterCam
    private Coroutine bloodSplatterEnum;
    private IEnumerator BloodSplatterCamEnum() {
        // The splash camera turns off half a second after the latest splash.
        yield return new WaitForSeconds(0.5f);
        bloodSplatterCam.gameObject.SetActive(false);
    }//BloodSplatterCamEnum

    //***CAMERA ASPECT CONVERSION INFORMATION SHARE
    private void SetHUDAspectPositions() {
        //position health bars
        Vector3 hPos = Vector3.zero;
        // The P1 group is placed 0.2 inside the positive x edge and P2 0.2 inside the negative
        // one. y stays 0 for both.
        float distToXEdge = GameMaster.instance.GetDistToScreenXEdge();
        float distToYEdge = GameMaster.instance.GetDistToScreenYEdge();
        //set pos hudTr
        hPos.x = distToXEdge - 0.2f;
        p1HealthTr.localPosition = hPos;
        hPos.x = -distToXEdge + 0.2f;
        p2HealthTr.localPosition = hPos;
        //position vignette
        hPos.x = -distToXEdge - 0.05f;
        hPos.y = distToYEdge + 0.05f;
        //top left
        vignetteTr[0].localPosition = hPos;
        hPos.y = -distToYEdge - 0.05f;
        //bottom left
        vignetteTr[3].localPosition = hPos;
        hPos.x = distToXEdge + 0.05f;
        hPos.y = distToYEdge + 0.05f;
        //top right
        vignetteTr[1].localPosition = hPos;
        hPos.y = -distToYEdge - 0.05f;
        //bottom right
        vignetteTr[2].localPosition = hPos;
    }//SetHUDAspectPositions

    //***CONCERN VIGNETTE
    public void Vignette(bool _tog, int _player, bool _isPlayer, int _health) {
        // True starts the effect for the given player value; false puts the vignettes back to
        // rest.
        if (_tog) {
            vignetteFx = (100f - _health) * 0.01f;
            if (_player == 1) {

            }
            else if (_player == 2) {
                
            }
            else {//red screen
                // Restarting from timer 0 and a transparent colour makes a new call replay the
                // flash from the start, even if one is already running.
                redScreening = true;
                redScreenTimer = 0;
                redScreen.gameObject.SetActive(true);
                redScreen.color = transparentClr;
            }
        }
        else {//end game!
            for (int i = 0; i < vignette.Length; i++) {
                // Alpha is reset to 0.7 on each call, giving the vignettes the same colour and 2.5
                // scale that the red screen returns them to.
                vignetteClr.a = 0.7f;
                vignette[i].color = vignetteClr;
                vignetteTr[i].localScale = Vector3.one * 2.5f;
            }
        }
    }//Vignette
}
