using UnityEngine;

/// <summary>
/// Responsible for handling gladiator input during battle
/// </summary>
public class BattleInput : MonoBehaviour
{
    private CharacterMaster cMaster;                                    // Character Master script of this gladiator
    private Camera cam;                                                 // Main UI camera
	private RaycastHit2D hit;                                           // For raycasting
    private Touch touch;                                                // Used for mobile touch
    
    // Info transforms
    private Transform throwBtn;                                         // Button to throw javelins
    private Transform jumpJoystick, jumpKnob;                           // The jump joystick and its knob
    private Transform actionJoystick, actionKnob;                       // The action joystick and its knob

    private bool sp;                                                    // Is this player the only living player?
    private bool isP1;                                                  // Is this player player one?
    private bool prepAction;                                            // Prepared action?
    private float actionTimer;                                          // Timer for action joystick tap registration
    private float touchTime = 0.2f;                                     // Duration of touch for taps to register   

    // ACTION input 
    private Ray actionTouchRay;                                         // Ray from touch position
    private Vector2 actionTouchStart, actionTouchCur, actionTouchDiff;  // Current position and finger change since init touch
    private float pointDist = 9f;                                       // Distance for ray to hit          
    private bool moveInput = true;                                      // Movement controls allowed
    private bool actInput = true;                                       // Action/throw controls allowed

    // THROW input
    private int throwID = -1;                                           // Current touch ID using the throw joystick

    // ACTION AND JUMP inputs
    private float touchTolerance = 0.15f;                                       // Distance finger needs to travel to be counted on joystick
    
    // JUMP input
    private float jumpTimer;                                            // Timer for jump logic
    private Ray jumpTouchRay;                                           // Ray from touch position
    private Vector2 jumpTouchStart, jumpTouchCur, jumpTouchDiff;        // Current position and finger change since init touch
    private float jumpTouchTolerance = 0.3f;                            // Distance finger needs to travel to be counted on jump joystick
    private float tolMultiplier = 1f;                                   // Convert from distance jumpTouchTolerance to 0.3c
    private int jumpID = -1;                                            // Current touch ID using jo jump joystick
    private float jumpTime = 0.35f;                                     // Time between jumps when holding direction
    private Vector2 jumpDir;                                            // Direction of movement input
    private bool hasJumped;                                             // Has the player jumped
    
    // For moving joystick 
    private Vector3 pos;                                                // Scratch var

    // Miscellaneous
    [SerializeField]
    private LayerMask uiLayer;                                          // Layer of the Android buttons
    private int screenWidth, screenHeight;                              // Screen dimensions

    // Rendering
    private Color colTrans = new Color(1, 1, 1, 0);

    // Update is called once per frame
    void Update()
    {
        // Each frame walks every active touch once and routes it by phase; a finger is owned by at
        // most one joystick slot by matching its fingerId against jumpID, actionID or throwID.
        for (int i = 0; i < Input.touches.Length; i++)
        {
            touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // A zero-direction 2D raycast tests only the point under the finger, so it hits
                // whatever UI collider sits at the touch position.
                hit = Physics2D.Raycast(cam.ScreenToWorldPoint(touch.position), Vector2.zero);

                // The throw button is checked before any screen-half split, so a touch on it never
                // starts a joystick.
                if (hit.transform == throwBtn)
                {
                    ThrowJoystickBegan();
                }
                else if (sp)
                {
                    // With a single player the screen is split in two: the left half drives the
                    // jump joystick and the right half the action joystick.
                    if (touch.position.x < screenWidth * 0.5f)
                    {
                        if (moveInput)
                        {
                            JumpJoystickBegan();
                        }
                    }
                    else
                    {
                        if (actInput)
                        {
                            ActionJoystickBegan();
                        }
                    }
                }
                else if (isP1)
                {
                    // In two-player mode P1 owns the right half and P2 the left half, and one
                    // finger drives both jump and action at once.
                    if (touch.position.x > screenWidth * 0.5f)
                    {
                        JumpJoystickBegan();
                        ActionJoystickBegan();
                    }
                }
                else
                {
                    // P2 takes the left half of the screen in two-player mode.
                    if (touch.position.x < screenWidth * 0.5f)
                    {
                        JumpJoystickBegan();
                        ActionJoystickBegan();
                    }
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (sp)
                {
                    if (touch.fingerId == jumpID)
                    {
                        JumpJoystickMoved();
                    }
                    else if (touch.fingerId == actionID)
                    {
                        ActionJoystickMoved();
                    }
                }
                else
                {
                    // In two-player mode the action joystick follows the jump finger, so one drag
                    // both moves and triggers actions.
                    if (touch.fingerId == jumpID)
                    {
                        JumpJoystickMoved();
                        ActionJoystickMoved();
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (sp)
                {
                    if (touch.fingerId == jumpID)
                    {
                        JumpJoystickEnded();
                    }
                    else if (touch.fingerId == actionID)
                    {
                        ActionJoystickEnded();
                    }
                    else if (touch.fingerId == throwID)
                    {
                        ThrowJoystickEnded();
                    }
                }
                else
                {
                    // In two-player mode both joysticks were started by the same finger, so both
                    // are released together.
                    if (touch.fingerId == jumpID)
                    {
                        JumpJoystickEnded();
                        ActionJoystickEnded();
                    }
                    else  if(touch.fingerId == throwID)
                    {
                        ThrowJoystickEnded();
                    }
                }
            }
        }

        // Handle constant jumping
        if (jumpID > -1)
        {
            // The first jump waits touchTime (0.2 s) after the touch begins; after that, while
            // held, jumps repeat every jumpTime (0.35 s), and only when grounded.
            if(jumpTimer > 0)
            {
                jumpTimer -= Time.deltaTime;
            }
            else if(cMaster.IsGrounded())
            {
                jumpTimer = jumpTime;
                // A jump needs the knob pushed past touchTolerance/√2; with tolerance 0.15 the
                // squared threshold is 0.15*0.15*0.5 = 0.01125, so about 0.106 units.
                if(jumpTouchDiff.sqrMagnitude > touchTolerance * touchTolerance * 0.5f)
                {
                    cMaster.Jump(jumpDir);
                    if (!hasJumped)
                    {
                        hasJumped = true;
                    }
                }
            }
        }
    }

    private void Awake()
    {
        cMaster = GetComponent<CharacterMaster>();                                      // Character master script
        cam = GameObject.Find("UICamera").GetComponent<Camera>();                       // Grab UI cam

        // Control objects are chosen by the GameObject name: "P1" binds the first set of scene
        // objects and any other name binds the "2" set.
        if(cMaster.name == "P1")
        {
            throwBtn = GameObject.Find("P1ThrowBtn").GetComponent<Transform>();                     // Throw button
            jumpJoystick = GameObject.Find("JumpJoystick").GetComponent<Transform>();               // Jump Joystick
            jumpKnob = jumpJoystick.Find("JoystickKnob").GetComponent<Transform>();                 // Jump joystick knob
            actionJoystick = GameObject.Find("ActionJoystick").GetComponent<Transform>();           // Action Joystick
            actionKnob = actionJoystick.Find("JoystickKnob").GetComponent<Transform>();             // Action joystick knob
        }
        else
        {
            throwBtn = GameObject.Find("P2ThrowBtn").GetComponent<Transform>();                             // Throw button
            jumpJoystick = GameObject.Find("JumpJoystick2").GetComponent<Transform>();                  // Jump Joystick
            jumpKnob = jumpJoystick.Find("JoystickKnob").GetComponent<Transform>();                     // Jump joystick knob
            actionJoystick = GameObject.Find("ActionJoystick2").GetComponent<Transform>();              // Action Joystick
            actionKnob = actionJoystick.Find("JoystickKnob").GetComponent<Transform>();                 // Action joystick knob
        }
    }

	// Use this for initialization (Android inputs are already loaded)
	void Start ()
    {
        // Screen dimensions
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // Disable joysticks
        jumpJoystick.gameObject.SetActive(false);
        actionJoystick.gameObject.SetActive(false);

        // Set tolerances lol
        if (GameMaster.instance.option[1] == 0)
        {
            touchTolerance = 0.35f;                     // Distance finger needs to travel to be counted on joystick
            jumpTouchTolerance = 0.7f;                  // Distance finger needs to travel to be counted on jump joystick
        }
        else if (GameMaster.instance.option[1] == 1)
        {
            touchTolerance = 0.15f;                     // Distance finger needs to travel to be counted on joystick
            jumpTouchTolerance = 0.3f;                  // Distance finger needs to travel to be counted on jump joystick
        }
        else
        {
            touchTolerance = 0.05f;                     // Distance finger needs to travel to be counted on joystick
            jumpTouchTolerance = 0.1f;                  // Distance finger needs to travel to be counted on jump joystick
        }
        // Scales the jump input so a full-tolerance push maps to 0.3; e.g. tolerance 0.7 gives a
        // multiplier of about 0.43 and 0.1 gives 3.
        tolMultiplier = 0.3f / jumpTouchTolerance;
	}

    #region Jump Handling

    /// <summary>
    /// Handles the began phase of the jump joystick
    /// </summary>
    private void JumpJoystickBegan()
    {
        // Ignores a new finger while another finger already owns the jump joystick.
        if(jumpID < 0)
        {
            jumpJoystick.gameObject.SetActive(true);                                                                                    // Enable joystick UI
            jumpID = touch.fingerId;                                                                                                    // Assign touch ID
            jumpTimer = touchTime;                                                                                                      // Start jump timer

            jumpTouchRay = cam.ScreenPointToRay(touch.position);                                                                        // Make ray from touch screen position
            // Converts the screen touch to a world point pointDist units along the camera ray, so
            // the joystick UI and the knob share world units.
            jumpTouchStart = jumpTouchRay.GetPoint(pointDist);                                                                          // Get point from ray
            jumpTouchCur = jumpTouchStart;                                                                                               // Current point = target point

            pos = jumpTouchStart;                                                                                                       // Scratch var
            jumpJoystick.position = pos;                                                                                                // Assign UI position
            jumpKnob.localPosition = Vector2.zero;                                                                                      // Assign UI position knob
        }
    }

    /// <summary>
    /// Handle the moved phase of the jump joystick
    /// </summary>
    private void JumpJoystickMoved()
    {
        jumpTouchRay = cam.ScreenPointToRay(touch.position);                                                                            // Make ray from touch screen position
        // The start point is read back from the joystick transform because UpdateJumpJoystickPos
        // may have dragged the origin since the touch began.
        jumpTouchStart = jumpJoystick.position;                                                                                         // Get starting point based off UI element
        jumpTouchCur = jumpTouchRay.GetPoint(pointDist);                                                                                // Get point from ray
        jumpTouchDiff = jumpTouchCur - jumpTouchStart;                                                                                  // Get difference between start and current
        jumpKnob.localPosition = jumpTouchDiff;                                                                                         // Get knob's local position   
        // Caps the movement input at a magnitude of 0.3, whatever the sensitivity setting.
        jumpDir = Vector2.ClampMagnitude(jumpTouchDiff * tolMultiplier, 0.3f);

        cMaster.SetPrefVelocity(jumpDir);                                                                                               // Set prefered velocity - update dir and desired speed

        // Once the finger goes past the tolerance radius, the base follows the finger instead of
        // the knob leaving its base.
        if (jumpTouchDiff.sqrMagnitude > jumpTouchTolerance * jumpTouchTolerance)                                                       // If distance from joystick base is greater than the tolerance
        {
            UpdateJumpJoystickPos();                                                                                                    // Update joystick position (origin)
        }
    }

    /// <summary>
    /// Disable the joystick
    /// </summary>
    private void JumpJoystickEnded()
    {
        hasJumped = false;                                                                      // Reset jumped
        ResetJumpJoystick();
    }

    /// <summary>
    /// Update the position of the joystick
    /// </summary>
    private void UpdateJumpJoystickPos()
    {
        jumpTouchRay = cam.ScreenPointToRay(touch.position);                                                                            // Make ray from touch screen position
        jumpTouchStart = jumpTouchRay.GetPoint(pointDist);                                                                              // Set initial to current position
        // Places the new origin exactly jumpTouchTolerance behind the finger along the drag
        // direction, so the knob ends up at the edge of its range.
        jumpTouchStart -= jumpTouchDiff.normalized * jumpTouchTolerance;                                                                // Set final to normalized diff times tolerance 
        // The knob's world position is saved before the parent moves and put back afterwards, so
        // moving the base does not shift the knob.
        pos = jumpKnob.position;                                                                                                        // Get knob's position
        jumpJoystick.position = jumpTouchStart;                                                                                         // Update joystick origin
        jumpKnob.position = pos;                                                                                                        // Update knob position
    }

    /// <summary>
    /// Clears the finger ownership and zeroes the preferred velocity, so the character stops as
    /// soon as the joystick is released.
    /// </summary>
    private void ResetJumpJoystick()
    {
        hasJumped = false;                                                                      // Reset jumped
        jumpID = -1;                                                                            // Set to invalid ID
        jumpTouchDiff = Vector2.zero;                                                           // Reset touch diff
        jumpKnob.localPosition = Vector2.zero;                                                  // Reset knob position
        cMaster.SetPrefVelocity(Vector2.zero);                                                  // Set prefered velocity to zero
        jumpJoystick.gameObject.SetActive(false);                                               // Disable UI
    }
    #endregion

    #region Action Handling
    /// <summary>
    /// Declared here beside its handlers; -1 means no finger owns the action joystick.
    /// </summary>
    private int actionID = -1;                                          // Current touch ID thats using the action joystick


    /// <summary>
    /// Called when the action joystick is initiated with a touch
    /// </summary>
    private void ActionJoystickBegan()
    {
        if(actionID < 0)
        {
            actionJoystick.gameObject.SetActive(true);                                                                                  // Enable joystick UI
            actionID = touch.fingerId;                                                                                                  // Assign touch ID

            actionTouchRay = cam.ScreenPointToRay(touch.position);                                                                      // Make ray from touch screen position
            actionTouchStart = actionTouchRay.GetPoint(pointDist);                                                                      // Get point from ray
            actionTouchCur = actionTouchStart;                                                                                          // Current point = target point

            pos = actionTouchStart;                                                                                                     // Scratch var
            actionJoystick.position = pos;                                                                                              // Assign UI position
            actionKnob.localPosition = Vector2.zero;                                                                                    // Assign UI position knob

            // A fresh touch can fire one new action; the move handler stops once prepAction is
            // set.
            prepAction = false;                                                                                                         // Reset action flag
        }
    }

    private void ActionJoystickMoved()
    {
        // Logic for registering action (prep action)
                                                                                                                                        // 1 - Check for threshold swipes on the X axis
        if (!prepAction)
        {
            actionTouchRay = cam.ScreenPointToRay(touch.position);                                                                      // Make ray from touch screen position
            actionTouchStart = actionJoystick.position;                                                                                 // Current point = target point
            actionTouchCur = actionTouchRay.GetPoint(pointDist);                                                                        // Get point from ray

            pos = actionTouchCur;                                                                                                       // Update UI
            pos -= actionJoystick.position;
            // Keeps the knob graphic within 0.5 units of its base.
            pos = Vector2.ClampMagnitude(pos, 0.5f);
            actionKnob.localPosition = pos;

            actionTouchDiff = actionTouchCur - actionTouchStart;                                                                        // Get the difference between the touches
            // Fires once the finger passes touchTolerance on either axis; the larger axis then
            // decides the swipe direction.
            if (Mathf.Abs(actionTouchDiff.x) > touchTolerance || Mathf.Abs(actionTouchDiff.y) > touchTolerance)
            {
                if (Mathf.Abs(actionTouchDiff.x) > Mathf.Abs(actionTouchDiff.y))
                {
                    if (actionTouchDiff.x < 0)
                    {
                        UpdateActionJoystickPos();
                        // A horizontal swipe is mirrored for P2 by negating x, so PrepareAction
                        // gets the same sign for forward and back on both sides. Whether actionID
                        // is released depends on the direction and on the side.
                        if (isP1)
                         {
                             actionID = -1;
                         }
                         else
                         {
                             actionTouchDiff.x *= -1;
                             // actionTouchStart is set to a screen-space position here, unlike the
                             // world points stored elsewhere.
                             actionTouchStart = touch.position;
                         }

                        cMaster.PrepareAction(actionTouchDiff);                                                                             // LEFT
                        prepAction = true;
                    }
                    else
                    {
                        UpdateActionJoystickPos();

                        if(isP1)
                        {
                            actionTouchStart = touch.position;
                        }
                        else
                        {
                            actionTouchDiff.x *= -1;
                            actionID = -1;
                        }
                     
                        cMaster.PrepareAction(actionTouchDiff);                                                                             // RIGHT
                        prepAction = true;
                    }
                }
                else
                {
                    if (actionTouchDiff.y < 0)
                    {
                        UpdateActionJoystickPos();
                        cMaster.PrepareAction(actionTouchDiff);                                                                             // DOWN
                        prepAction = true;
                        // Vertical swipes always free the action finger, so one more swipe needs a
                        // new touch.
                        actionID = -1;
                    }
                    else
                    {
                        UpdateActionJoystickPos();
                        cMaster.PrepareAction(actionTouchDiff);                                                                             // UP
                        prepAction = true;
                        actionID = -1;
                    }
                }
                // With a single player the action joystick shuts as soon as one action is
                // registered.
                if (sp)
                {
                    ActionJoystickEnded();
                }
            }
        }
    }

    /// <summary>
    /// Disable the joystick
    /// </summary>
    private void ActionJoystickEnded()
    {
        // Releasing without a swipe sends a zero vector, which CharacterMaster gets as the tap
        // action.
        if (!prepAction)
        {
            cMaster.PrepareAction(Vector2.zero);
        }

        actionID = -1;

        actionKnob.localPosition = Vector2.zero;
        actionJoystick.gameObject.SetActive(false);
    }

    /// <summary>
    /// Update the position of the joystick
    /// </summary>
    private void UpdateActionJoystickPos()
    {
        actionTouchRay = cam.ScreenPointToRay(touch.position);                                                                          // Make ray from touch screen position
        actionTouchStart = actionTouchRay.GetPoint(pointDist);                                                                          // Set initial to current position
        actionTouchCur = actionTouchStart;                                                                                              // Set final to current position
        pos = actionTouchStart;                                                                                                         // Scratch var
        actionJoystick.position = pos;                                                                                                  // Assign UI position
        actionKnob.localPosition = Vector2.zero;                                                                                        // Assign UI position knob
    }

    private void ResetActionJoystick()
    {
        actionID = -1;                                                                          // Set to invalid ID
        actionKnob.localPosition = Vector2.zero;                                                // Reset knob position
        actionJoystick.gameObject.SetActive(false);                                             // Disable UI
    }
    #endregion

    #region Throw Handling

    /// <summary>
    /// Called when the throw button is initiated with a touch
    /// </summary>
    private void ThrowJoystickBegan()
    {
        // Pressing the throw button starts charging; lifting that same finger releases the throw.
        throwID = touch.fingerId;                                                               // Assign touch ID
        cMaster.PrepareThrow(false);                                                            // Character master start the prepare javelin function
    }

    /// <summary>
    /// Called when the throw button is released
    /// </summary>
    private void ThrowJoystickEnded()
    {
        cMaster.ReleaseThrow();                                                                 // Character master start the release javelin function
        throwID = -1;                                                                           // Reset ID
    }
    #endregion






    /// <summary>
    /// Stop all player input on this gladiator
    /// </summary>
    public void Freeze()
    {
        // hasJumped is set before the reset, which clears it again; both joysticks lose their
        // fingers and movement is zeroed.
        hasJumped = true;                                                                       // Call as if action has already been pressed
        ResetJumpJoystick();                                                                    // Reset joystick
        ResetActionJoystick();                                                                  // Reset joystick
    }

    /// <summary>
    /// Toggle this gladiator's throw button
    /// </summary>
    public void ToggleThrowBtn(bool tog)
    {
        throwBtn.gameObject.SetActive(tog);
    }

    /// <summary>
    /// Toggle this gladiator's jump/move input
    /// </summary>
    public void ToggleMovement(bool tog)
    {
        moveInput = tog;
    }

    /// <summary>
    /// Toggle this gladiator's action input
    /// </summary>
    public void ToggleAction(bool tog)
    {
        actInput = tog;
    }

    /// <summary>
    /// Assign this gladiator's control
    /// </summary>
    /// <param name="_fullScreen"> If this player is the only living gladiator</param>
    public void AssignControl(bool _fullScreen)
    {
        sp = _fullScreen;
        // The throw button sits 2.35 units below the parent's centre and 1.4 units in from the
        // screen's x edge.
        Vector2 target = Vector2.up * -2.35f;
        target.x = GameMaster.instance.GetDistToScreenXEdge() - 1.4f;
        if(name == "P1")
        {
            isP1 = true;
            throwBtn.localPosition = target;
        }
        else
        {
            isP1 = false;
            if(!sp)
            {
                // In two-player mode P2's button is mirrored to the other side; with a single
                // player it stays on the same side as P1's.
                target.x *= -1;
            }
            throwBtn.localPosition = target;
        }
        // Hidden until ToggleThrowBtn enables it.
        throwBtn.gameObject.SetActive(false);
    }
}
