/*
 * Turns buttons, axes, an on-screen joystick and EasyTouch gestures into InputAction records that
 * other code polls with isDoing, justDid and hasDone. AddAction holds an action, AddActionOnce
 * creates one already ending, and RemoveAction ends one. On each call UpdateActions ticks them,
 * advances their phase and disposes of them at ENDED. attackMode switches the axes between
 * movement and directional attacks. Taps, pinches and one- or two-finger swipes feed the same
 * list, partly through coroutines that ResetAllActions stops along with every action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

public class InputController : MonoBehaviour
{
    public List<SwipeTracker> swipes;
    /// <summary>
    /// Minimum absolute dot product with the up or right axis that validateSwipe accepts; 0.65
    /// admits swipes within about 49 degrees of an axis.
    /// </summary>
    public float swipePrecision = 0.65f;
    /// <summary>
    /// Minimum swipe distance in screen pixels, compared as a squared length in
    /// SingleSwipeAnalyzer.
    /// </summary>
    public float minSwipeLength = 25f;
    public float vJoyRadius = 300f;
    protected Vector2 jCenterPos;

    /// <summary>
    /// Value of update saved when focus is lost and restored when focus returns.
    /// </summary>
    protected bool lastUpdateStatus = true;

    protected List<InputAction> actions;
    public List<ButtonAction> buttonActions;
    public List<AxisAction> axesActions;
    protected InputActionName[] namesCanCoexist = new InputActionName[] { InputActionName.MOVE_FORWARD, InputActionName.WALK, InputActionName.RUN, InputActionName.MOVE_BACKWARD, InputActionName.TURN_LEFT, InputActionName.TURN_RIGHT };
    protected InputActionName[] stopsPreviousActions = new InputActionName[] { InputActionName.PUSHAWAY, InputActionName.ATTACK_BEHIND, InputActionName.ATTACK_FRONT, InputActionName.ATTACK_LEFT, InputActionName.ATTACK_RIGHT };
    protected InputActionName lastActionName;
    protected float lastActionEndTime = float.MinValue;

    protected bool _attackMode;
    protected bool startedSingleSwipe;
    protected bool swipeDone;

    public int actionCount
    {
        get
        {
            return actions.Count;
        }
    }

    /// <summary>
    /// Lists are created here so Start and the Setup methods can fill them; the component survives
    /// scene loads.
    /// </summary>
    void Awake()
    {
        Input.simulateMouseWithTouches = true;
        EasyTouch.SetEnabled(true);

        actions = new List<InputAction>();
        buttonActions = new List<ButtonAction>();
        axesActions = new List<AxisAction>();
        swipes = new List<SwipeTracker>();
        DontDestroyOnLoad(this);
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            // Losing focus saves and clears update, so UpdateActions does nothing while unfocused;
            // regaining it restores the saved value rather than forcing true. Both cases end every
            // action so nothing stays held across the switch.
            lastUpdateStatus = update;
            update = false;
        }
        else
        {
            update = lastUpdateStatus;
        }
        ResetAllActions();
    }

    bool ActionDelayAllow(InputActionName name)
    {
        return true;
    }

    /// <summary>
    /// Returns true for every name, so AddAction and AddActionOnce never return early here, and
    /// ActionEndFilter likewise lets RemoveAction and ResetAllActions end every action.
    /// </summary>
    bool ActionStartFilter(InputActionName name)
    {
        return true;
    }

    bool ActionEndFilter(InputActionName name)
    {
        return true;
    }

    void Start()
    {

        buttonActions.Add(new ButtonAction("Action", InputActionName.TAP));
        buttonActions.Add(new ButtonAction("Action 2", InputActionName.DRAW));
        buttonActions.Add(new ButtonAction("RetourMenu", InputActionName.META_1));

        // SetupBlakeControls clears the button list, so after Start its bindings and the movement
        // axes are the ones in effect.
        SetupBlakeControls();

        MoveAxesConfig();

        _attackMode = false;
    }

    /// <summary>
    /// Setting the property swaps the axis bindings between directional attacks and turning plus
    /// forward/backward movement; each swap ends all current actions first.
    /// </summary>
    public bool attackMode
    {
        get
        {
            return _attackMode;
        }
        set
        {
            if (value)
            {
                AttackAxesConfig();
            }
            else
            {
                MoveAxesConfig();
            }

            _attackMode = value;
        }
    }

    public void SetupMetaControls()
    {
        // Menu bindings: only tap, draw and META_1; all live actions end first.
        ResetAllActions();
        buttonActions.Clear();
        buttonActions.Add(new ButtonAction("Action", InputActionName.TAP));
        buttonActions.Add(new ButtonAction("Action 2", InputActionName.DRAW));
        buttonActions.Add(new ButtonAction("RetourMenu", InputActionName.META_1));
    }

    public void SetupBlakeControls()
    {
        ResetAllActions();
        buttonActions.Clear();
        buttonActions.Add(new ButtonAction("Walk", InputActionName.WALK));
        buttonActions.Add(new ButtonAction("Run", InputActionName.RUN));
        buttonActions.Add(new ButtonAction("Protection", InputActionName.PROTECT));
        buttonActions.Add(new ButtonAction("Push", InputActionName.PUSHAWAY));
        buttonActions.Add(new ButtonAction("Action", InputActionName.TAP));
        buttonActions.Add(new ButtonAction("Action 2", InputActionName.DRAW));
        buttonActions.Add(new ButtonAction("RetourMenu", InputActionName.META_1));
    }

    public void AttackAxesConfig()
    {
        ResetAllActions();
        axesActions.Clear();
        axesActions.Add(new AxisAction("Horizontal", InputActionName.ATTACK_LEFT, InputActionName.ATTACK_RIGHT, false));
        axesActions.Add(new AxisAction("Vertical", InputActionName.ATTACK_FRONT, InputActionName.ATTACK_BEHIND, false));
    }

    public void MoveAxesConfig()
    {
        ResetAllActions();
        axesActions.Clear();
        axesActions.Add(new AxisAction("Horizontal", InputActionName.TURN_LEFT, InputActionName.TURN_RIGHT, false));
        axesActions.Add(new AxisAction("Vertical", InputActionName.MOVE_FORWARD, InputActionName.MOVE_BACKWARD, false));
    }

    public void NoAxesConfig()
    {
        ResetAllActions();
        axesActions.Clear();
    }

    void OnEnable()
    {
        EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
        EasyTouch.On_DoubleTap += HandleOn_DoubleTap;

        EasyTouch.On_TouchDown2Fingers += EasyTouch_On_TouchDown2Fingers;
        EasyTouch.On_PinchIn += HandleOn_PinchIn;
        EasyTouch.On_PinchOut += HandleOn_PinchOut;

        update = true;
    }

    void SetupEasyTouchListeners()
    {

    }

    void EasyTouch_On_TouchStart(Gesture gesture)
    {
        Debug.Log(gesture);
        if (attackMode)
        {
            GameObject ctrail = GameController.current.trail.gameObject;

            if (ctrail.activeSelf)
                ctrail.SetActive(true);
            startedSingleSwipe = true;
            Debug.Log("TouchStart");
        }
    }

    void EasyTouch_On_TouchUp(Gesture gesture)
    {
        Debug.Log(gesture);
        // Lifting a finger ends the held movement actions, outside attack mode only.
        ResetMoveActions();
    }

    void ResetMoveActions()
    {
        if (!attackMode)
        {
            RemoveAction(InputActionName.MOVE_FORWARD);
            RemoveAction(InputActionName.MOVE_BACKWARD);
            RemoveAction(InputActionName.TURN_LEFT);
            RemoveAction(InputActionName.TURN_RIGHT);
            RemoveAction(InputActionName.WALK);
            RemoveAction(InputActionName.RUN);
            // Clearing both joystick values makes the next non-zero SetJoystickPalier call see a
            // change and re-add WALK or RUN.
            lastJoystickValue = currentJoystickValue = null;
        }
    }

    void EasyTouch_On_TouchDown(Gesture gesture)
    {
        if (attackMode)
        {
            if (!startedSingleSwipe)
            {
                startedSingleSwipe = true;
                swipeDone = false;
            }

            Debug.Log("TouchDown");
            GameObject ctrail = GameController.current.trail.gameObject;

            float z = ctrail.transform.position.z;
            Camera cam = GameController.current.cam;

            // Projects the touch at depth 1 and then keeps the trail's own z, so the trail follows
            // the finger on its own plane.
            screenPoint.Set(gesture.position.x, gesture.position.y, 1f);
            worldPoint = cam.ScreenToWorldPoint(screenPoint);
            worldPoint.z = z;
            ctrail.transform.position = worldPoint;

            if (!startedSingleSwipe)
            {
                startedSingleSwipe = true;
                swipeDone = false;
            }
            else if (startedSingleSwipe && currentOnScreenTouches > 1)
            {
                CancelSwipe();
            }


        }
    }

    Vector3 screenPoint = Vector3.zero;
    Vector3 worldPoint = Vector3.zero;

    void CancelSwipe()
    {
        Debug.Log("CancelSwipe");
        startedSingleSwipe = false;
        if (swipeDone)
        {
            GameObject ctrail = GameController.current.trail.gameObject;
            if (ctrail.activeSelf)
                ctrail.SetActive(false);
        }
    }

    void EasyTouch_On_TouchDown2Fingers(Gesture gesture)
    {

        if (touchDown2)
        {
            return;
        }

        touchDown2 = true;
    }

    bool isProtected = false;
    bool touchDown2 = false;

    void EasyTouch_On_SimpleTap(Gesture gesture)
    {
        // Taps are ignored while protecting and while more than one finger is down.
        if (isProtected)
        {
            return;
        }

        if (EasyTouch.GetTouchCount() > 1)
        {
            return;
        }

        // The coroutine is kept so HandleOn_DoubleTap can stop it before it emits TAP.
        StartCoroutine(waitForSingleTapValidation = WaitForSingleTapValidation());
    }

    protected IEnumerator waitForSingleTapValidation;

    IEnumerator WaitForSingleTapValidation()
    {
        // Waits 0.25 s and then to the end of that frame before emitting a one-shot TAP.
        yield return new WaitForSeconds(0.25f);

        yield return new WaitForEndOfFrame();

        AddActionOnce(InputActionName.TAP, 1f, -1);
    }

    /// <summary>
    /// change is old count minus new, so positive means fingers were lifted: going from 1 to 0
    /// gives change 1 and runs the all-fingers-up branch. The first UpdateActions call moves the
    /// count from -1 to the real value; for example 0 gives change -1 and, since 0 is neither 1 nor
    /// 2, does nothing.
    /// </summary>
    void OnTouchCountChange(int touchCount, int change)
    {
        if (change > 0)
        {
            // All fingers up: hides the trail, ends PROTECT and held movement, and clears the
            // pinch flags so the next pinch out can fire.
            if (touchCount == 0)
            {
                GameController.current.trail.gameObject.SetActive(false);
                if (!attackMode)
                    GameController.current.handleFingersUp();

                if (isDoing(InputActionName.PROTECT) != null)
                {
                    RemoveAction(InputActionName.PROTECT);
                }
                isProtected = false;

                pinching = false;
                pinchOutDone = false;

                ResetMoveActions();
            }
        }
        else
        {
            // A second finger hides the trail; a first finger shows it unless protecting.
            if (touchCount == 2)
            {
                if (!attackMode)
                    GameController.current.handleMoreThan1FingerDown();

                GameController.current.trail.gameObject.SetActive(false);
            }
            else if (touchCount == 1)
            {
                if (!isProtected)
                {
                    GameController.current.trail.gameObject.SetActive(true);
                }
            }
        }
    }


    private void HandleOn_DoubleTap(Gesture gesture)
    {
        if (isProtected)
        {
            return;
        }

        // A double tap within the 0.25 s wait stops the pending single tap, so only DRAW is
        // emitted.
        if (waitForSingleTapValidation != null)
        {
            StopCoroutine(waitForSingleTapValidation);
        }

        AddActionOnce(InputActionName.DRAW, 1f, -1);
    }

    float PinchSpeed(Gesture g)
    {
        // Absolute rate of pinch change per second, so pinch in and pinch out are compared against
        // positive thresholds.
        return Mathf.Abs(g.deltaPinch / g.deltaTime);
    }

    bool pinching = false;
    bool pinchOutDone = false;
    private void HandleOn_PinchOut(Gesture gesture)
    {
        // Pinch out needs 500 per second and fires PUSHAWAY at most once until a pinch in or all
        // fingers up resets pinchOutDone. It is not blocked by isProtected and ends protection
        // itself.
        if (pinchOutDone)
        {
            return;
        }

        if (PinchSpeed(gesture) < 500f)
        {
            return;
        }

        pinching = true;
        pinchOutDone = true;
        AddActionOnce(InputActionName.PUSHAWAY, 1f, -1);

        if (isDoing(InputActionName.PROTECT) != null)
        {
            RemoveAction(InputActionName.PROTECT);
        }
        isProtected = false;
    }

    private void HandleOn_PinchIn(Gesture gesture)
    {
        // A pinch in at 200 per second or more ends all actions and holds PROTECT until fingers
        // lift or a pinch out; isProtected then blocks taps, double taps and further pinch ins.
        if (isProtected)
        {
            return;
        }

        if (PinchSpeed(gesture) < 200f)
        {
            return;
        }

        pinching = true;
        pinchOutDone = false;
        ResetAllActions();

        AddAction(InputActionName.PROTECT, 1f);
        isProtected = true;
    }

    /// <summary>
    /// Held action: the first entry with this name, whatever its phase, is set to ON with the new
    /// value, so re-adding revives an ending action; otherwise a new entry starts at BEGIN with
    /// time 0.
    /// </summary>
    public void AddAction(InputActionName actionName, float value = 1)
    {

        if (!ActionStartFilter(actionName))
        {
            return;
        }


        foreach (InputAction action in actions)
        {
            if (action.name == actionName)
            {
                action.phase = InputPhase.ON;
                action.value = value;
                return;
            }
        }

        InputAction newAction = InputAction.get();

        newAction.name = actionName;
        newAction.time = 0;
        newAction.phase = InputPhase.BEGIN;
        newAction.value = value;
        actions.Add(newAction);
    }

    /// <summary>
    /// One-shot action: the entry is created or rewritten directly in END, so it lives only until
    /// UpdateActions takes it to ENDED. A negative time is stored as 0, so after the next
    /// UpdateActions its time is 1 and justDid reports it.
    /// </summary>
    public void AddActionOnce(InputActionName actionName, float value = 1f, int time = -1)
    {

        if (!ActionStartFilter(actionName))
            return;

        foreach (InputAction action in actions)
        {
            if (action.name == actionName)
            {
                action.phase = InputPhase.END;
                action.time = time < 0 ? 0 : time;
                action.value = value;
                ActionEndFilter(actionName);
                return;
            }
        }

        InputAction newAction = InputAction.get();
        newAction.name = actionName;
        newAction.time = time < 0 ? 0 : time;
        newAction.phase = InputPhase.END;
        newAction.value = value;
        actions.Add(newAction);
        ActionEndFilter(actionName);
    }

    /// <summary>
    /// Ends only the first entry with this name that is still before END; entries already ending
    /// are left alone and a missing name does nothing.
    /// </summary>
    public void RemoveAction(InputActionName actionName)
    {
        foreach (InputAction action in actions)
        {
            if (action.name == actionName && action.phase < InputPhase.END)
            {
                if (!ActionEndFilter(actionName))
                    continue;
                action.phase = InputPhase.END;
                break;
            }
        }
    }

    /// <summary>
    /// Ends every action with time 4 and value 0, so justDid (time == 1) never reports them.
    /// StopAllCoroutines also kills a pending tap and all swipe analyzers, whose trackers are
    /// cleared first.
    /// </summary>
    public void ResetAllActions()
    {
        ClearSwipeTrackers();
        StopAllCoroutines();

        if (actions != null)
        {
            foreach (InputAction action in actions)
            {
                if (!ActionEndFilter(action.name))
                    continue;

                action.time = 4;
                action.floatTime = 0.1f;
                action.value = 0;
                action.phase = InputPhase.END;
            }
        }
    }

    /// <summary>
    /// Starts at -1 so the first UpdateActions always sees a different count and calls
    /// OnTouchCountChange.
    /// </summary>
    protected int _currentOnScreenTouches = -1;

    protected List<InputAction> endedActions = new List<InputAction>();
    protected bool update = true;

    public void UpdateActions()
    {
        if (!update)
            return;

        if (actions == null)
            return;

        currentOnScreenTouches = Input.touchCount;

        // Each action ages by one tick and by Time.deltaTime. Phases other than ON step forward
        // once per call, and entries already at ENDED or later are collected and disposed below,
        // since the list cannot change while it is enumerated.
        foreach (InputAction action in actions)
        {
            action.time++;
            action.floatTime += Time.deltaTime;

            if (action.phase >= InputPhase.ENDED)
            {
                endedActions.Add(action);
            }
            else if (action.phase != InputPhase.ON)
            {
                action.phase++;
            }
        }

        foreach (InputAction action in endedActions)
        {
            action.dispose();
            actions.Remove(action);
        }

        endedActions.Clear();

        // Release is checked before press, so if both arrive in one call the action is ended and
        // then revived by AddAction.
        foreach (ButtonAction bAction in buttonActions)
        {

            if (Input.GetButtonUp(bAction.buttonName))
            {
                RemoveAction(bAction.actionName);
            }
            if (Input.GetButtonDown(bAction.buttonName))
            {
                AddAction(bAction.actionName);
            }

        }

        foreach (AxisAction aAction in axesActions)
        {
            treatInputAxis(Input.GetAxis(aAction.axisName), aAction.actionNameNegative, aAction.actionNamePositive, aAction.inverted);
        }

        // A tracker starts only when none is active: two fingers start the two-finger analyzer,
        // one finger the attack swipe analyzer, and each removes itself from swipes when done.
        if (currentOnScreenTouches == 2 && swipes.Count == 0)
        {
            TWoSwipeTracker tws = new TWoSwipeTracker();
            swipes.Add(tws);
            StartCoroutine(tws.coroutine = TwoSwipeAnalyzer(tws));
        }

        if (swipes.Count == 0 && currentOnScreenTouches == 1)
        {
            SingleSwipeTracker tws = new SingleSwipeTracker();
            swipes.Add(tws);
            StartCoroutine(tws.coroutine = SingleSwipeAnalyzer(tws));
        }

        // With no other virtual control, the on-screen joystick also drives the bound axes; its Y
        // value is inverted before use and picks the WALK or RUN step.
        if (GameController.current.virtualControl == VirtualControllerType.NONE)
        {
            foreach (AxisAction aAction in axesActions)
            {
                if (aAction.axisName == "Vertical"
                )
                {
                    treatInputAxis(GameController.current.joystick.axisY.axisValue, aAction.actionNameNegative, aAction.actionNamePositive, true);

                    SetJoystickPalier(GameController.current.joystick.axisY.axisValue);
                }
                if (
                    aAction.axisName == "Horizontal"
                )
                {
                    treatInputAxis(GameController.current.joystick.axisX.axisValue, aAction.actionNameNegative, aAction.actionNamePositive);
                }

            }
        }
    }

    public void ClearSwipeTrackers()
    {
        foreach (SwipeTracker st in swipes)
        {
            if (st.coroutine != null)
            {
                StopCoroutine(st.coroutine);
            }
        }
        swipes.Clear();
    }

    /// <summary>
    /// Follows the same two fingers until the count or either finger id changes. Mean horizontal
    /// displacement over elapsed time must exceed 1.25 screen widths per second (1350 px/s on a
    /// 1080 px screen), so only rightward motion qualifies. Each finger's path must also be at
    /// least 95 percent horizontal in squared terms, about 13 degrees off at most. Then META_1
    /// fires once for this tracker.
    /// </summary>
    IEnumerator TwoSwipeAnalyzer(TWoSwipeTracker swpt)
    {
        Touch t1 = Input.GetTouch(0);
        Touch t2 = Input.GetTouch(1);

        bool t1Started = t1.phase != TouchPhase.Ended && t1.phase != TouchPhase.Canceled;
        bool t2Started = t2.phase != TouchPhase.Ended && t2.phase != TouchPhase.Canceled;

        bool doneSwipe = false;

        if (t1Started && t2Started)
        {
            swpt.finger1ID = t1.fingerId;
            swpt.finger2ID = t2.fingerId;

            Vector2 startT1 = t1.position;
            Vector2 startT2 = t2.position;

            Vector2 currentT1 = startT1;
            Vector2 currentT2 = startT2;

            bool ended = false;
            float accTime = 0;
            while (!ended)
            {

                if (Input.touchCount != 2)
                {
                    ended = true;
                    break;
                }

                t1 = Input.GetTouch(0);
                t2 = Input.GetTouch(1);

                if (t1.fingerId != swpt.finger1ID || t2.fingerId != swpt.finger2ID)
                {
                    ended = true;
                    break;
                }

                currentT1 = t1.position;
                currentT2 = t2.position;

                float velX = (((currentT1.x - startT1.x) + (currentT2.x - startT2.x)) * 0.5f) / accTime;

                if (velX > Screen.width * 0.5f * 2.5 && !doneSwipe)
                { // min speed

                    Vector2 sub1 = currentT1 - startT1;
                    Vector2 sub2 = currentT2 - startT2;

                    float dotRight1 = Vector2.Dot(sub1, Vector2.right);
                    float dotRight2 = Vector2.Dot(sub2, Vector2.right);

                    if ((dotRight1) * (dotRight1) > sub1.sqrMagnitude * 0.95f && (dotRight2) * (dotRight2) > sub2.sqrMagnitude * 0.95f)
                    {
                        AddActionOnce(InputActionName.META_1, 1f, -1);


                        doneSwipe = true;
                    }
                }

                yield return null;

                accTime += Time.deltaTime;

            }
        }

        yield return null;
        swpt.coroutine = null;
        swipes.Remove(swpt);
    }

    /// <summary>
    /// Only a touch that has just begun is tracked; otherwise the tracker removes itself after one
    /// frame. A swipe is accepted once it has moved minSwipeLength, its per-frame speed exceeds
    /// 1000 px/s and validateSwipe accepts its direction within 0.5 s. The loop gives up when the
    /// finger ends, is cancelled or another finger becomes touch 0.
    /// </summary>
    IEnumerator SingleSwipeAnalyzer(SingleSwipeTracker swpt)
    {
        Touch t = Input.GetTouch(0);

        if (t.phase == TouchPhase.Began)
        {

            swpt.fingerID = t.fingerId;

            Camera cam = GameController.current.cam;

            Vector2 startPosition = t.position;

            float accTime = 0;
            Vector2 swipeVel = Vector2.zero;
            Vector2 swipeVec = Vector2.zero;

            bool ended = false;

            bool doneSwipe = false;

            while (!ended)
            {

                t = Input.GetTouch(0);

                if (t.fingerId != swpt.fingerID)
                {
                    ended = true;
                    continue;
                }
                screenPoint.Set(t.position.x, t.position.y, 1f);
                accTime += Time.deltaTime;

                swipeVec = t.position - startPosition;

                swipeVel = (t.deltaPosition) / t.deltaTime;

                if (swipeVec.sqrMagnitude >= minSwipeLength * minSwipeLength && swipeVel.sqrMagnitude > 1000f * 1000f && validateSwipe(swipeVec, accTime))
                { // min speed

                    ended = true;
                    doneSwipe = true;
                    continue;
                }

                yield return null;

                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    ended = true;
                    continue;
                }

            }

            if (doneSwipe)
            {
                Vector2 lastTouchPos = t.position;
                // The end point is pushed ahead along the last velocity by 2.12 frames' worth
                // before the sword swipe is drawn from the start point.
                lastTouchPos += swipeVel * 2.12f * Time.deltaTime;

                screenPoint.Set(lastTouchPos.x, lastTouchPos.y, 1f);

                GameController.current.swordSwipePool.DoSwipe(startPosition.x, startPosition.y, lastTouchPos - startPosition);
            }
        }
        yield return null;
        swpt.coroutine = null;
        swipes.Remove(swpt);
    }

    /// <summary>
    /// Emits the attack action as a side effect. Vertical is checked first, so a 45 degree swipe,
    /// where both dot products are about 0.707 and exceed 0.65, counts as front or behind. Returns
    /// false after 0.5 s or for a direction near neither axis, and the analyzer keeps watching.
    /// </summary>
    bool validateSwipe(Vector2 swipeVec, float accTime = 0)
    {
        if (accTime >= 0.5f)
        {
            return false;
        }

        swipeVec.Normalize();
        float dotUp = Vector2.Dot(swipeVec, Vector2.up);
        float dotRight = Vector2.Dot(swipeVec, Vector2.right);

        if (Mathf.Abs(dotUp) > swipePrecision)
        {
            if (dotUp > swipePrecision)
                AddActionOnce(InputActionName.ATTACK_FRONT, 1f, -1);
            else if (dotUp < -swipePrecision)
                AddActionOnce(InputActionName.ATTACK_BEHIND, 1f, -1);

            return true;
        }
        if (Mathf.Abs(dotRight) > swipePrecision)
        {
            if (dotRight > swipePrecision)
                AddActionOnce(InputActionName.ATTACK_RIGHT, 1f, -1);
            else if (dotRight < -swipePrecision)
                AddActionOnce(InputActionName.ATTACK_LEFT, 1f, -1);

            return true;
        }

        return false;
    }

    public int currentOnScreenTouches
    {
        get
        {
            return _currentOnScreenTouches;
        }
        set
        {
            if (value != _currentOnScreenTouches)
            {
                int change = _currentOnScreenTouches - value;
                _currentOnScreenTouches = value;
                OnTouchCountChange(value, change);
            }

        }
    }

    /// <summary>
    /// Matches only entries at least two ticks old and not yet at ENDED, so a fresh action is not
    /// reported until two UpdateActions calls have passed.
    /// </summary>
    public InputAction isDoing(InputActionName actionName)
    {
        foreach (InputAction action in actions)
        {
            if (action.name == actionName && action.time > 1 && action.phase < InputPhase.ENDED)
            {
                return action;
            }
        }
        return null;
    }

    /// <summary>
    /// True only on the call after the entry was created or rewritten with time 0, when its time is
    /// 1; ResetAllActions sets time 4 so ended entries never match.
    /// </summary>
    public InputAction justDid(InputActionName actionName)
    {
        foreach (InputAction action in actions)
        {
            if (action.name == actionName && action.time == 1)
            {
                return action;
            }
        }
        return null;
    }

    /// <summary>
    /// Reports an action that has reached ENDED, in the window before the next UpdateActions
    /// disposes of it.
    /// </summary>
    public InputAction hasDone(InputActionName actionName)
    {
        foreach (InputAction action in actions)
        {
            if (action.name == actionName && action.phase == InputPhase.ENDED)
            {
                return action;
            }
        }
        return null;
    }

    /// <summary>
    /// Dead zone for treatInputAxis: values strictly between -0.12 and 0.12 end both directions.
    /// </summary>
    protected float joystickthreshold = 0.12f;

    protected JoystickValue lastJoystickValue;
    protected JoystickValue currentJoystickValue;

    /// <summary>
    /// Positive Y asks the GameController for a forward step, negative Y for a backward step using
    /// the magnitude, and zero keeps the previous step. WALK and RUN are re-issued only when the
    /// step value changes.
    /// </summary>
    void SetJoystickPalier(float y)
    {
        if (y > 0)
        {
            currentJoystickValue = GameController.current.GetForwardPalier(y);
        }
        else if (y < 0)
        {
            currentJoystickValue = GameController.current.GetBackwardsPalier(-y);
        }

        if (currentJoystickValue != lastJoystickValue)
        {
            GameController.current.currentJoystickConfig = currentJoystickValue;
            RemoveAction(InputActionName.WALK);
            RemoveAction(InputActionName.RUN);
            if (currentJoystickValue.palier == JoystickSteps.WALK)
            {
                AddAction(InputActionName.WALK);
            }
            else if (currentJoystickValue.palier == JoystickSteps.RUN)
            {
                AddAction(InputActionName.RUN);
            }
            lastJoystickValue = currentJoystickValue;
        }
    }

    /// <summary>
    /// Clamps to -1..1, flips when inverted, then holds one direction with the magnitude as value
    /// and ends the opposite. For example 0.5 with inverted true becomes -0.5, holding actionN at
    /// 0.5 and ending actionP. A value of exactly ±0.12 falls in neither branch and leaves both
    /// actions unchanged.
    /// </summary>
    private float treatInputAxis(float x, InputActionName actionN, InputActionName actionP, bool inverted = false)
    {
        x = x > 1 ? 1 : x;
        x = x < -1 ? -1 : x;
        x *= inverted ? -1 : 1;
        if (x > -joystickthreshold && x < joystickthreshold)
        {
            RemoveAction(actionN);
            RemoveAction(actionP);
            x = 0;
        }
        else
        {
            if (x > joystickthreshold)
            {
                AddAction(actionP, x);
                RemoveAction(actionN);
            }
            if (x < -joystickthreshold)
            {
                AddAction(actionN, -x);
                RemoveAction(actionP);
            }

        }
        return x;
    }

    void OnDisable()
    {
        // update is cleared and the list emptied so nothing carries over while disabled; OnEnable
        // sets update back to true and re-subscribes the same handlers.
        update = false;
        ResetAllActions();
        if (actions != null) { actions.Clear(); }
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
        EasyTouch.On_DoubleTap -= HandleOn_DoubleTap;
        EasyTouch.On_TouchDown2Fingers -= EasyTouch_On_TouchDown2Fingers;
        EasyTouch.On_PinchIn -= HandleOn_PinchIn;
        EasyTouch.On_PinchOut -= HandleOn_PinchOut;
    }

}
