/*
 * Drives a fighting-arena camera rig from LateUpdate, where a scripted transition, player
 * following and a death camera are checked in that priority order, and only the first mode whose
 * flag is set acts each frame. The public methods only store targets and set flags, which
 * LateUpdate reads on later frames. TransitionFromTo and TransitionTo hold a start and end pose
 * and field of view, and the intro, sky and winner helpers feed them fixed values.
 * SetBattleCamFollow picks which player to frame. Separately, two cinema bars under the UI camera
 * are shown and hidden, either instantly or through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCamera : MonoBehaviour {

    public Transform tr;
    private Camera cam;
    private Transform uiTr;
    private Camera uiCam;
    private Coroutine cinemaBarEnum;

    /// <summary>
    /// Index 0 is always the top bar and index 1 the bottom bar; the bars are moved only along
    /// their local y axis.
    /// </summary>
    private Transform[] cinemaBar = new Transform[2]; // Top, Bottom
    private GameObject[] cinemaBarGo = new GameObject[2]; // Top, Bottom
    private ArenaMaster arenaMaster;

    /// <summary>
    /// Set by SetBattleCamFollow; when neither is set, follow mode centres on the midpoint between
    /// the players.
    /// </summary>
    private bool followP1;
    private bool followP2;

    private Transform p1;
    private Transform p2;

    private bool following;
    private bool transitioning;
    /// <summary>
    /// Runs from 0 to 1 at transSpeed per second, so a speed of 0.75 takes about 1.33 seconds.
    /// </summary>
    private float transTimer;
    private float transSpeed;

    private Vector3 transStartPos;
    private Vector3 transEndPos;
    private Vector3 transStartRot;
    private Vector3 transEndRot;
    private float transStartFov;
    private float transEndFov;
    /// <summary>
    /// Scratch eased value that both LateUpdate and the cinema bar coroutine overwrite each time
    /// they use it.
    /// </summary>
    private float t;

    // DEATH CAM
    private bool deathCaming;
    private Transform deathFollowTr;

    private Vector3 orthCamOffset = new Vector3(0, -1, 1.03f);
    /// <summary>
    /// Start overwrites the x bounds from the arena, while the y and z bounds keep these values;
    /// note that z runs from -11 (min) to -9 (max).
    /// </summary>
    private Vector3 maxLimit = new Vector3(7, 2.5f, -9);
    private Vector3 minLimit = new Vector3(-7, 2, -11);
    private float maxRot = 15;
    private float minRot = 10;
    private float maxFov = 40;
    private float minFov = 30;
    private float playerDist;
    /// <summary>
    /// Target pose rebuilt each frame by follow mode, and reused as the end pose of DownToArena and
    /// as the fixed depth and pitch of the death camera.
    /// </summary>
    private Vector3 camPos = new Vector3(0, 2, -9);
    private Vector3 camRot = new Vector3(10, 0, 0);
    private Vector3 skyPos = new Vector3(0, 3.5f, -13);
    private Vector3 skyRot = new Vector3(10, 0, 0);
    private Vector3 arcadePos = new Vector3(7.5f, 2.5f, -8);
    private Vector3 arcadeRot = new Vector3(10, 0, 0);
    private Vector3 arcadeEndPos = new Vector3(-10, 2.2f, -8);
    private Vector3 arcadeEndRot = new Vector3(10, 0, 0);

    private void Awake() {
        tr = GetComponent<Transform>();
        cam = tr.Find("Camera").GetComponent<Camera>();

        uiTr = GameObject.Find("UICamera").GetComponent<Transform>();
        uiCam = uiTr.GetComponent<Camera>();

        cinemaBar[0] = uiTr.Find("CinemaBars/BarTop");
        cinemaBar[1] = uiTr.Find("CinemaBars/BarBottom");

        cinemaBarGo[0] = cinemaBar[0].gameObject;
        cinemaBarGo[1] = cinemaBar[1].gameObject;

        arenaMaster = GameObject.Find("ArenaMaster").GetComponent<ArenaMaster>();

        p1 = GameObject.Find("P1").GetComponent<Transform>();
        p2 = GameObject.Find("P2").GetComponent<Transform>();

        cinemaBarGo[0].SetActive(false);
        cinemaBarGo[1].SetActive(false);
    }

    private void Start() {
        float[] arenaLimits = GameMaster.instance.GetArenaXLimits();

        // Insets the camera 2 units from each arena edge, so arena limits of -10 and 10 give a
        // camera x range of -8 to 8.
        minLimit.x = arenaLimits[0] + 2;
        maxLimit.x = arenaLimits[1] - 2;
    }

    private void LateUpdate() {
        if (transitioning) {
            if (transTimer < 1) {
                transTimer += transSpeed * Time.deltaTime;
                if (transTimer > 1) {
                    transTimer = 1;
                }

                // CURVE
                t = transTimer;
                // Smoothstep easing: a timer of 0.25 gives 0.0625 * 2.5 = 0.15625 and 0.5 gives
                // 0.5, so motion starts and ends slowly.
                t = t * t * (3f - 2f * t);

                tr.position = Vector3.Lerp(transStartPos, transEndPos, t);
                tr.rotation = Quaternion.Lerp(Quaternion.Euler(transStartRot), Quaternion.Euler(transEndRot), t);
                cam.fieldOfView = Mathf.Lerp(transStartFov, transEndFov, t);
            } else {
                // The frame that reached 1 already placed the exact end pose; clearing the flag
                // one frame later lets follow or death mode take over.
                transitioning = false;
            }
        }

        else if (following) {
            if (followP1) {
                playerDist = Mathf.Abs(p1.position.x - p2.position.x);

                // Frames P1 with P2 to the right: with P1 at x 0 and P2 at x 5, the distance is 5,
                // x is -1.5, y is 2.3, z is -8.5 clamped to -9, and pitch is 13. The field of view
                // is pulled toward 34.
                camPos.x = Mathf.Clamp(p1.position.x - (1f + playerDist * 0.1f), minLimit.x, maxLimit.x);
                camPos.y = Mathf.Clamp((2f + ((playerDist) * 0.06f)), minLimit.y, maxLimit.y);
                camPos.z = Mathf.Clamp(-8 - (playerDist * 0.1f), minLimit.z, maxLimit.z);
                // Pitch rises 0.6 degrees per unit of distance and stops at 15 once the players
                // are about 8.3 apart; depth only pulls back past -9 beyond 10 units.
                camRot.x = Mathf.Clamp(minRot + (playerDist * 0.6f), minRot, maxRot);
                camRot.z = 0;
                // The target field of view is 29 plus the distance, and the eased result is
                // clamped to 30..40, so the camera widens as the players separate.
                cam.fieldOfView = Mathf.Clamp(Mathf.Lerp(cam.fieldOfView, minFov - 1 + playerDist, 5f * Time.deltaTime), minFov, maxFov);

                tr.position = Vector3.Lerp(tr.position, camPos, 5f * Time.deltaTime);
                tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.Euler(camRot), 5f * Time.deltaTime);
            }

            else if (followP2) {
                playerDist = Mathf.Abs(p2.position.x - p1.position.x);

                // Mirror of the P1 case, placing the camera to the right of P2 so P1 is framed on
                // its left.
                camPos.x = Mathf.Clamp(p2.position.x + (1f + playerDist * 0.1f), minLimit.x, maxLimit.x);
                camPos.y = Mathf.Clamp((2f + ((playerDist) * 0.06f)), minLimit.y, maxLimit.y);
                camPos.z = Mathf.Clamp(-8 - (playerDist * 0.1f), minLimit.z, maxLimit.z);
                camRot.x = Mathf.Clamp(minRot + (playerDist * 0.6f), minRot, maxRot);
                camRot.z = 0;
                cam.fieldOfView = Mathf.Clamp(Mathf.Lerp(cam.fieldOfView, minFov - 1 + playerDist, 5f * Time.deltaTime), minFov, maxFov);

                tr.position = Vector3.Lerp(tr.position, camPos, 5f * Time.deltaTime);
                tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.Euler(camRot), 5f * Time.deltaTime);
            }

            else {
                playerDist = Mathf.Abs(p1.position.x - p2.position.x);

                // Neither player is singled out, so the camera centres on their midpoint.
                camPos.x = Mathf.Clamp((p1.position.x + p2.position.x) * 0.5f, minLimit.x, maxLimit.x);
                camPos.y = Mathf.Clamp((2f + ((playerDist) * 0.06f)), minLimit.y, maxLimit.y);
                camPos.z = Mathf.Clamp(-8 - (playerDist * 0.1f), minLimit.z, maxLimit.z);
                camRot.x = Mathf.Clamp(minRot + (playerDist * 0.6f), minRot, maxRot);
                camRot.z = 0;
                cam.fieldOfView = Mathf.Clamp(Mathf.Lerp(cam.fieldOfView, minFov - 1 + playerDist, 5f * Time.deltaTime), minFov, maxFov);

                tr.position = Vector3.Lerp(tr.position, camPos, 5f * Time.deltaTime);
                tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.Euler(camRot), 5f * Time.deltaTime);
            }
        }

        else if (deathCaming) {
            // Only x and y track the target; depth and pitch stay as SetDeathCamera set them.
            // Unscaled time keeps this moving when the time scale is slowed or zero.
            camPos.x = Mathf.Clamp((deathFollowTr.position.x), minLimit.x, maxLimit.x);
            camPos.y = Mathf.Clamp((deathFollowTr.position.y), minLimit.y, maxLimit.y);
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 27, 2f * Time.unscaledDeltaTime);

            tr.position = Vector3.Lerp(tr.position, camPos, 2f * Time.unscaledDeltaTime);
            tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.Euler(camRot), 2f * Time.unscaledDeltaTime);
        }
    }

    /// <summary>
    /// The start field of view is always the current one, not a parameter. The next LateUpdate
    /// jumps to the start pose, because the eased value begins near 0.
    /// </summary>
    public void TransitionFromTo(Vector3 _transStartPos, Vector3 _transEndPos, Vector3 _transStartRot, Vector3 _transEndRot, float _transSpeed, float _transEndFov) {
        transitioning = true;
        transTimer = 0;
        transSpeed = _transSpeed;

        transStartPos = _transStartPos;
        transEndPos = _transEndPos;
        transStartRot = _transStartRot;
        transEndRot = _transEndRot;
        transStartFov = cam.fieldOfView;
        transEndFov = _transEndFov;
    }

    /// <summary>
    /// Starts from the camera's current pose, so the motion continues smoothly from wherever it is.
    /// </summary>
    public void TransitionTo(Vector3 _transEndPos, Vector3 _transEndRot, float _transSpeed, float _transEndFov) {
        transitioning = true;
        transTimer = 0;
        transSpeed = _transSpeed;

        transStartPos = tr.position;
        transEndPos = _transEndPos;
        transStartRot = tr.rotation.eulerAngles;
        transEndRot = _transEndRot;
        transStartFov = cam.fieldOfView;
        transEndFov = _transEndFov;
    }

    /// <summary>
    /// Snaps the pose without changing any mode flag, so an active mode overrides it on the next
    /// LateUpdate.
    /// </summary>
    public void SkyPos() {
        tr.position = skyPos;
        tr.rotation = Quaternion.Euler(skyRot);
    }

    /// <summary>
    /// Ends at camPos and camRot as they stand: the last follow target, or the initial (0, 2, -9)
    /// with a pitch of 10 if follow has not run.
    /// </summary>
    public void DownToArena() {
        transitioning = true;
        TransitionFromTo(skyPos, camPos, skyRot, camRot, 0.75f, 30);
    }

    /// <summary>
    /// Snaps to one of three fixed poses; only stage 2 also resets the field of view, and any other
    /// value changes nothing.
    /// </summary>
    public void ArcadePos(int s) {
        if (s == 0) {
            tr.position = new Vector3(8f, 2.5f, -6f);
            tr.rotation = Quaternion.Euler(arcadeRot);
        }

        if (s == 1) {
            tr.position = new Vector3(3.6f, 2.36f, -8.85f);
            tr.rotation = Quaternion.Euler(arcadeRot);
        }

        if (s == 2) {
            tr.position = new Vector3(6, 2.15f, -8);
            tr.rotation = Quaternion.Euler(arcadeRot);
            cam.fieldOfView = minFov;
        }
    }

    /// <summary>
    /// The three stages chain together: stage 0 ends at arcadePos, where stage 1 begins, and stage
    /// 1 ends at arcadeEndPos, where stage 2 begins. At speed 0.6 a stage takes about 1.67 seconds,
    /// and at 0.8 about 1.25 seconds.
    /// </summary>
    public void ArcadeIntro(int s) {
        transitioning = true;
        if (s == 0) {
            TransitionFromTo(new Vector3(8.5f, 2.5f, -6f), arcadePos, arcadeRot, arcadeEndRot, 0.6f, 30);
        }

        else if (s == 1) {
            TransitionFromTo(arcadePos, arcadeEndPos, arcadeRot, arcadeEndRot, 0.8f, 30);
        }

        else if (s == 2) {
            TransitionFromTo(arcadeEndPos, new Vector3(3, 2.2f, -9), arcadeRot, arcadeEndRot, 0.8f, 35);
        }
    }

    /// <summary>
    /// Speed 0.25 makes this pan last about 4 seconds, with the rotation held at camRot throughout.
    /// </summary>
    public void TutorialIntro() {
        transitioning = true;
        TransitionFromTo(new Vector3(8.5f, 2, -5f), new Vector3(-1.8f, 2.2f, -9), camRot, camRot, 0.25f, 30);
    }

    /// <summary>
    /// Clears all three modes, leaving the camera frozen in its current pose; the followP1 and
    /// followP2 choice is kept.
    /// </summary>
    public void RestCamera() {
        transitioning = false;
        following = false;
        deathCaming = false;
    }

    /// <summary>
    /// LateUpdate recomputes x and y from the target each frame, so the lasting settings are depth
    /// at the near bound and pitch at minRot. The mode only acts once transitioning and following
    /// are both off.
    /// </summary>
    public void SetDeathCamera(Transform _deathFollowTr) {
        camPos = tr.position;
        camPos.y = minLimit.y - 0.2f;
        camPos.z = maxLimit.z;
        camRot.x = minRot;
        camRot.z = 0;
        deathCaming = true;
        deathFollowTr = _deathFollowTr;
    }

    public void SetWinnerCam(Transform _winnerTr) {
        following = false;
        deathCaming = false;

        Vector3 winCamPos = _winnerTr.position;
        winCamPos.y = 1.8f;
        winCamPos.z = -7;

        Vector3 winCamRot = Vector3.zero;
        winCamRot.x = 5;

        // Farther moves are slower: a gap of 4 gives 1.1, about 0.9 seconds, and any gap of 10 or
        // more floors at 0.5, about 2 seconds.
        float winCamSpeed = 1.5f - Mathf.Abs(winCamPos.x - tr.position.x) * 0.1f;
        if (winCamSpeed < 0.5f) {
            winCamSpeed = 0.5f;
        }

        TransitionTo(winCamPos, winCamRot, winCamSpeed, 30);
    }

    /// <summary>
    /// In game mode 2 the camera follows the one player whose controller value is above 0 while the
    /// other's is 0, and uses the midpoint when both or neither are. Negative values match no
    /// branch and keep the previous choice. Every other mode follows P1.
    /// </summary>
    public void SetBattleCamFollow(bool _follow) {
        following = _follow;

        if (GameMaster.instance.gameMode == 2) {
            if (GameMaster.instance.qfP1Controller > 0 && GameMaster.instance.qfP2Controller > 0) {
                followP1 = false;
                followP2 = false;
            }

            else if (GameMaster.instance.qfP1Controller == 0 && GameMaster.instance.qfP2Controller == 0) {
                followP1 = false;
                followP2 = false;
            }

            else if (GameMaster.instance.qfP1Controller > 0 && GameMaster.instance.qfP2Controller == 0) {
                followP1 = true;
                followP2 = false;
            }

            else if (GameMaster.instance.qfP1Controller == 0 && GameMaster.instance.qfP2Controller > 0) {
                followP1 = false;
                followP2 = true;
            }
        }

        else {
            followP1 = true;
            followP2 = false;
        }
    }

    public void SetBGColor(int _clr) {
        cam.backgroundColor = GameMaster.instance.arenaBgColor[_clr];
    }

    public void ToggleCinemaBars(bool tog) {
        if (tog) {
            cinemaBarGo[0].SetActive(true);
            cinemaBarGo[1].SetActive(true);
            cinemaBar[0].localPosition = Vector2.up * 2.5f;
            cinemaBar[1].localPosition = Vector2.up * -2.5f;
        }

        else {
            cinemaBar[0].localPosition = Vector2.up * 5f;
            cinemaBar[1].localPosition = Vector2.up * -5f;
            cinemaBarGo[0].SetActive(false);
            cinemaBarGo[1].SetActive(false);
        }
    }

    // Cinemas bars used for cutscenes
    public void CinemaBarsCutscene(float _dur, bool _fadeIn) {
        // Stopping the running coroutine keeps a single animation on the bars; the new one
        // restarts from the off-screen position, or snaps in place when not fading in.
        if (cinemaBarEnum != null) {
            StopCoroutine(cinemaBarEnum);
        }

        cinemaBarEnum = StartCoroutine(CinemaBarsCutsceneEnum(_dur, _fadeIn));
    }

    /// <summary>
    /// The bars slide in over about one second of unscaled time, hold for _dur, slide out over
    /// about half a second, then hide. The hold uses WaitForSeconds, which counts scaled time,
    /// unlike the slides.
    /// </summary>
    IEnumerator CinemaBarsCutsceneEnum(float _dur, bool _fadeIn) {
        cinemaBarGo[0].SetActive(true);
        cinemaBarGo[1].SetActive(true);

        float lt = 0;

        if (_fadeIn) {
            while (lt < 1) {
                lt += Time.unscaledDeltaTime * 1f;

                if (lt > 1) {
                    lt = 1;
                }

                t = lt;
                t = t * t * (3 - 2 * t);

                cinemaBar[0].localPosition = Vector2.Lerp(Vector2.up * 5f, Vector2.up * 2.5f, t);
                cinemaBar[1].localPosition = Vector2.Lerp(Vector2.up * -5f, Vector2.up * -2.5f, t);

                yield return new WaitForEndOfFrame();
            }

            // Reset so the slide-out loop runs from 0; without a fade-in, lt is still 0 at this
            // point.
            lt = 0;
        }

        else {
            cinemaBar[0].localPosition = Vector2.up * 2.5f;
            cinemaBar[1].localPosition = Vector2.up * -2.5f;
        }

        yield return new WaitForSeconds(_dur);

        while (lt < 1) {
            // A rate of 2 makes the slide-out last about half a second.
            lt += Time.unscaledDeltaTime * 2f;

            if (lt > 1) {
                lt = 1;
            }

            t = lt;
            t = t * t * (3 - 2 * t);

            cinemaBar[0].localPosition = Vector2.Lerp(Vector2.up * 2.5f, Vector2.up * 5f, t);
            cinemaBar[1].localPosition = Vector2.Lerp(Vector2.up * -2.5f, Vector2.up * -5f, t);

            yield return new WaitForEndOfFrame();
        }

        cinemaBarGo[0].SetActive(false);
        cinemaBarGo[1].SetActive(false);
    }
}
