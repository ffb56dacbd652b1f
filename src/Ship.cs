/*
 * Runs the player's blob ship and the game loop around it. Blocks live in blobBlocks, keyed by
 * grid position, and components live in shipComps. AddComp, RemoveComp and RemoveBlock keep the
 * two in step and call UpdateStats, whose totals cap block growth and set the day cost of a jump.
 * Jump picks the next point in phaseList. Update moves the camera, detects arrival, runs the Phase
 * and Dock hooks and checks whether the days have run out, while FastForward finishes a jump at
 * once. The menus pause play through Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

public class Ship : MonoBehaviour {

    /// <summary>
    /// Awake sets this to the first Ship that wakes; later instances leave it unchanged.
    /// </summary>
    public static Ship inst;

    //PREFABS
    public GameObject blobBlockPrefab;
    public GameObject eyePrefab;
    public GameObject otherObjectsContainer;

    //STATS
    public int credits = 0;
    /// <summary>
    /// Remaining days. Start sets it to 31, each arrival leaves jumpDayStart minus jumpSpeed, and
    /// dropping below zero outside a jump ends the game.
    /// </summary>
    public float days = 0;
    /// <summary>
    /// Total mass divided by thrust, computed in UpdateStats, and 0 when there is no thrust. Jump
    /// copies it into jumpSpeed as the day cost of that jump.
    /// </summary>
    public float speed = 0;
    public int thrust = 0;
    /// <summary>
    /// Sum of the components' gas; AddBlock refuses new blocks once the block count reaches it.
    /// </summary>
    public int nebulous = 0;

    //JUMPING
    public GameObject fromDockingPoint;
    public GameObject toDockingPoint;
    public GameObject currentJumpPoint;
    public GameObject nextJumpPoint;
    public bool isJumping = false;
    public Button jumpButton;
    public Button forwardButton;
    /// <summary>
    /// Index into phaseList of the point last reached, and -1 before the first jump. Phases 0 and 4
    /// are the two docked ends of the route.
    /// </summary>
    public int currentPhase = -1;
    /// <summary>
    /// Counts arrivals. It starts at -1 so that the arrival made during Start brings it to 0 before
    /// the player's first jump.
    /// </summary>
    public int numberJumps = -1;
    public List<GameObject> phaseList = new List<GameObject>();
    public float jumpSpeed;
    public Rigidbody2D body;
    /// <summary>
    /// +1 travels toward higher phase indices and -1 back; it flips on reaching phase 4 or phase 0.
    /// </summary>
    public int jumpDirection = 1;
    public RandomSkyboxColor skybox;

    //SOUNDS
    public AudioClip buySound;
    public AudioClip denySound;
    public AudioClip collisionSound;
    public AudioClip sellSound;
    public AudioClip explosionSound;
    public AudioClip noSound;

    //INRFCE
    public GameObject optionsWindow;
    public GameObject playWindows;
    public GameObject endWindow;
    public TalkWindow talkWindow;
    public GameObject fadeTextPrefab;
    public Canvas mainCanvas;
    public Color creditColor;
    public Color denyColor;
    public GameObject destroyEmitterPrefab;
    /// <summary>
    /// Days value when the current jump began, used to interpolate days during travel and to charge
    /// the full cost on arrival.
    /// </summary>
    public float jumpDayStart;
    public bool atFirst;

    /// <summary>
    /// Maps grid position to block; (0,0) is the center, and every other block must touch an
    /// existing one orthogonally.
    /// </summary>
    public Dictionary<Vector2, BlobBlock> blobBlocks = new Dictionary<Vector2, BlobBlock>();
    public List<ShipComp> shipComps = new List<ShipComp>();

    public void Awake() {
        if (inst == null) {
            inst = this;
        }
    }

	// Use this for initialization
	public void Start () {
        days = 31f;
        Time.timeScale = 1f;
        // Remove all children
        BlobBlock[] children = GetComponentsInChildren<BlobBlock>();
        // Destroy only takes effect at the end of the frame, but blobBlocks starts empty, so the
        // map holds only the blocks added below.
        foreach (var child in children) {  
            Destroy(child.gameObject);
        }
        // Add center blob
        AddBlock(new Vector2(0, 0), true);
        AddBlock(new Vector2(1, 0), true);
        AddBlock(new Vector2(2, 0), true);
        AddBlock(new Vector2(-1, 0), true);
        AddBlock(new Vector2(0, -1), true);
        AddBlock(new Vector2(1, -1), true);

        // Add eyeball
        ShipComp comp;
        {
            // The eye sits on the center block; AddComp attaches it only if every offset in its
            // colliders has a block.
            comp = AddComp(new Vector2(0, 0), Instantiate(eyePrefab).GetComponent<ShipComp>());
            comp.transform.localScale *= Random.Range(0.8f, 1f);
            comp.transform.eulerAngles += new Vector3(0, 0, Random.Range(0, 360));
            comp.transform.localPosition = Vector3.zero;
            comp.blobBlock.SetShake(5f);

            currentPhase = -1;
            // With currentPhase -1 and direction 1, Jump targets phaseList[0] and FastForward
            // lands there at once, so Update docks the ship at phase 0 and numberJumps becomes 0.
            // Credits and days are then reset to undo the cost of that jump.
            Jump();
            FastForward();
            credits = 1;
            days = 31f;
            // The game opens on the options window; StartGame swaps in the play windows.
            optionsWindow.SetActive(true);
            playWindows.SetActive(false);
        }
    }

    // -------------------------------------------------------------------------

    public BlobBlock AddBlock(Vector2 pos, bool ignoreNebulous = false) {
        // Rejects positions with no orthogonal neighbour, except the center and the very first
        // block.
        if (pos != Vector2.zero && !HasAdjacentBlock(pos) && blobBlocks.Count != 0) {
            return null;
        }

        if (blobBlocks.ContainsKey(pos)) {
            return null;
        }

        // Growth cap: with nebulous at 6, a seventh block is refused unless ignoreNebulous is set.
        if(!ignoreNebulous && blobBlocks.Count >= nebulous && blobBlocks.Count != 0) {
            return null;
        }

        BlobBlock b = Instantiate(blobBlockPrefab).GetComponent<BlobBlock>();
        b.transform.SetParent(transform);
        b.transform.localPosition = new Vector3(0, 0, 2);
        b.GetComponent<RelativeJoint2D>().connectedBody = body;
        // The joint holds the block at pos times -10 from the ship body, so one grid step is 10
        // units; (1,0) maps to (-10,0).
        b.GetComponent<RelativeJoint2D>().linearOffset = pos * -10;
        b.GetComponent<RelativeJoint2D>().enabled = true;
        blobBlocks.Add(pos, b);
        b.blockPos = pos;
        b.ship = this;
        b.SetShake(5f);
        b.transform.position = new Vector3(b.transform.position.x, b.transform.position.y, 2);

        // Returns null on any refusal, so callers must check the result.
        return b;
    }

    //--------------------------------------------------------------------------

    public void RemoveBlock(BlobBlock b, Vector2 toPos) {
        // The component goes first so that its other blocks are released as well. The block is
        // then dropped from the map, which lets that position be filled again.
        if (b.connectedShipComp != null) {
            RemoveComp(b.connectedShipComp);
        }

        blobBlocks.Remove(b.blockPos);
        // Rather than vanishing, the block is pulled loosely toward toPos with weak correction and
        // force, its particles stop, and it is destroyed after 3 seconds.
        b.GetComponent<RelativeJoint2D>().linearOffset = toPos * -10;
        b.GetComponent<RelativeJoint2D>().correctionScale = 0.1f;
        b.GetComponent<RelativeJoint2D>().maxForce = 100f;
        var em = b.GetComponentInChildren<ParticleSystem>().emission;
        em.enabled = false;

        Destroy(b.gameObject, 3f);
    }

    //------------------------------------------------------------------------------------

    public bool HasAdjacentBlock(Vector2 pos) {
        // Only the four orthogonal neighbours count; diagonals do not.
        return blobBlocks.ContainsKey(pos + Vector2.up) ||
            blobBlocks.ContainsKey(pos + Vector2.down) ||
            blobBlocks.ContainsKey(pos + Vector2.left) ||
            blobBlocks.ContainsKey(pos + Vector2.right);
    }

    //----------------------------------------------------------------------------------

    public ShipComp AddComp(Vector2 pos, ShipComp c) {
        // On failure the component comes back unchanged and unattached, so the return value does
        // not signal success.
        if (!blobBlocks.ContainsKey(pos)) {
            return c;
        }

        BlobBlock b = blobBlocks[pos];
        // Check to make sure we can attach all blobBlocks that this component touches
        if (c.colliders.Keys.Any(x => !blobBlocks.ContainsKey(pos + x))) {
            return c;
        }

        // Remove comp from other ship, if other ship exists
        if (c.blobBlock != null) {
            // Detaching through the component's current ship keeps that ship's list and stats
            // correct before this ship takes the component.
            c.blobBlock.ship.RemoveComp(c);
        }

        foreach (var colliderDef in c.colliders.Keys) {
            // Attach appropriate blocks
            var blobBlock = blobBlocks[pos + colliderDef];
            blobBlock.connectedShipComp = c;
            // The component keeps the same offsets as keys in its own block map, which RemoveComp
            // later clears.
            c.blobBlocks[colliderDef] = blobBlock;
        }

        // Add comp to new ship
        c.blobBlock = b;
        c.ship = this;
        c.transform.parent = transform;
        shipComps.Add(c);

        // Cpnnect
        c.connectJoint.connectedBody = b.GetComponent<Rigidbody2D>();
        c.connectJoint.enabled = true;

        // Stats are recomputed after the component is in shipComps, so its thrust, mass and gas
        // are counted.
        UpdateStats();

        // Turn thrusters on
        GetComponentsInChildren<Thruster>().ToList().ForEach(x => x.isOn = true);

        return c;
    }

    // -------------------------------------------------------------------

    public ShipComp RemoveComp(ShipComp c) {
        // Only components in this ship's list are detached; any other component is returned
        // untouched.
        if (!shipComps.Contains(c)) {
            return c;
        }

        // Remove parent
        c.transform.parent = otherObjectsContainer.transform;

        // Disconnect from blobBlock
        c.blobBlock.connectedShipComp = null;
        c.connectJoint.connectedBody = null;
        c.connectJoint.enabled = false;
        c.ship = null;
        c.blobBlock = null;

        // Disconnect blobBlocks
        foreach (var kvp in c.blobBlocks.ToList()) {
            kvp.Value.connectedShipComp = null;
            // Each freed block is nudged by a random integer from -3 to 2 on x and y, because the
            // int overload of Random.Range excludes its maximum.
            kvp.Value.transform.localPosition += new Vector3(Random.Range(-3, 3), Random.Range(-3, 3), 0);
            // Entries are set to null rather than removed, so the offset keys stay; the ToList
            // copy allows the dictionary to be written while looping.
            c.blobBlocks[kvp.Key] = null;
        }

        // Remove comp from ship
        shipComps.Remove(c);

        UpdateStats();

        return c;
    }

    //------------------------------------------------------------------------

    public void UpdateStats() {
        // Negative thrust is excluded. Example: thrust 5 and total mass 10 give speed 2, which
        // becomes the day cost of the next jump.
        thrust = shipComps.Where(x => x.thrust > 0).Sum(x => x.thrust);
        var totalmass = shipComps.Sum(x => x.body.mass);
        speed = thrust <= 0 ? 0f : totalmass / thrust;
        nebulous = shipComps.Sum(x => x.gas);
    }

    //---------------------------------------------

    public void StartGame() {
        Time.timeScale = 1f;
        optionsWindow.SetActive(false);
        playWindows.SetActive(true);
    }

    //--------------------------------------

    public void ToggleMenu() {
        if(optionsWindow.activeSelf) {
            Time.timeScale = 1f;
            optionsWindow.SetActive(false);
            playWindows.SetActive(true);
        } else {
            // A timeScale of 0 also freezes motion driven by Time.deltaTime, such as the skybox
            // spin.
            Time.timeScale = 0f;
            optionsWindow.SetActive(true);
            playWindows.SetActive(false);
        }
    }

    //--------------------------------------------------

    // Update is called once per frame
    public void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            ToggleMenu();
        }

        if (isJumping) {

            // Base rate for the skybox. For example, jumpSpeed 2 going forward gives 180, so the
            // skybox turns at 180 / 30 = 6 degrees per second, and five times that while a target
            // is set.
            float modifier = jumpSpeed * 90f * jumpDirection;

            // CHECK PASSING LOOKAT
            if (jumpDirection == 1) {
                // passing current lookat
                if ((currentPhase == 0 || nextJumpPoint != null)
                    && transform.position.x > Camera.main.GetComponent<CameraControls>().lookAt.transform.position.x) {
                    Camera.main.GetComponent<CameraControls>().lookAt = transform;
                }
            }

            if (jumpDirection == -1) {
                // passing current lookat
                if ((currentPhase == 4 || nextJumpPoint != null)
                    && transform.position.x < Camera.main.GetComponent<CameraControls>().lookAt.transform.position.x) {
                    Camera.main.GetComponent<CameraControls>().lookAt = transform;
                }
            }

            // Check if reached jump point
            if (nextJumpPoint != null
                && Mathf.Abs(transform.position.x - nextJumpPoint.transform.position.x) < 1f) {
                currentJumpPoint = nextJumpPoint;
                currentPhase += jumpDirection;
                numberJumps++;
                nextJumpPoint = null;

                skybox.movementSpeed = modifier / 30;
                // Arrival charges the full cost; jumpDayStart 31 and jumpSpeed 2 leave 29 days.
                days = jumpDayStart - jumpSpeed;

                Camera.main.GetComponent<CameraControls>().lookAt = currentJumpPoint.transform;

                // At phase 0 the ship is held at the home docking point, jumping stops, the
                // direction is set forward again and the talk window moves to the bottom-right
                // corner.
                if (currentPhase == 0) {
                    GetComponent<TargetJoint2D>().target = fromDockingPoint.transform.position;
                    GetComponent<TargetJoint2D>().frequency = 0.1f;
                    GetComponent<TargetJoint2D>().enabled = true;
                    isJumping = false;
                    jumpDirection = 1;
                    talkWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 10f, 377f);
                    talkWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 10f, 152f);
                }

                // Phase 4 mirrors this at the far dock: it reverses the direction and moves the
                // talk window to the bottom-left corner.
                if (currentPhase == 4) {
                    GetComponent<TargetJoint2D>().target = toDockingPoint.transform.position;
                    GetComponent<TargetJoint2D>().frequency = 0.1f;
                    GetComponent<TargetJoint2D>().enabled = true;
                    isJumping = false;
                    jumpDirection = -1;
                    talkWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 10f, 377f);
                    talkWindow.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 10f, 152f);
                }

                // Call phase code for arriving
                var phase = currentJumpPoint.GetComponent<Phase>();
                if (phase != null) {
                    phase.Trigger();
                    talkWindow.SetTitle(phase.GetTitle());
                    talkWindow.SetText(phase.GetIntro());
                }
                var dock = currentJumpPoint.GetComponent<Dock>();
                if (dock != null) {
                    dock.Trigger();
                }
            } else {
                // Offset by velocity to wait for autopilot to arrive
                if(transform.position.x < currentJumpPoint.transform.position.x && currentPhase == 0) {
                    skybox.movementSpeed = 0;
                } else if(transform.position.x > currentJumpPoint.transform.position.x && currentPhase == 4) {
                    skybox.movementSpeed = 0;
                } else if (nextJumpPoint == null) {
                    skybox.movementSpeed = modifier / 30;
                } else {
                    skybox.movementSpeed = modifier / 30 * 5;
                }

            }

            if (nextJumpPoint != null) {
                // Days fall linearly over the last 600 units before the target; jumpDayStart 31,
                // jumpSpeed 2 and 300 units left give 31 - 2 * 0.5 = 30.
                days = jumpDayStart - jumpSpeed *
                    (1 - Mathf.Clamp(Mathf.Abs(transform.position.x - nextJumpPoint.transform.position.x) / 600, 0f, 1f));
            }
        } else {
            // Turn off thrusters
            if(body.velocity.magnitude < 1f) {
                GetComponentsInChildren<Thruster>().ToList().ForEach(x => x.isOn = false);
            }
            skybox.movementSpeed = 0;
        }

        // Check if days are depleted
        if(days < 0f && nextJumpPoint == null) {
            Time.timeScale = 0f;
            endWindow.SetActive(true);
        }

    }

    //-----------------------------

    public void Jump() {
        // Speed and days are copied here so that component changes made during travel do not alter
        // the cost of this jump.
        jumpSpeed = speed;
        jumpDayStart = days;
        talkWindow.SetTitle("Thoughts");
        // numberJumps is 0 for the player's first jump, because the jump made in Start already
        // counted once.
        if (numberJumps == 0) {
            talkWindow.SetText("Jump with your nebulous in your mind-grasp!\n\nLike holding in a fart reaaal bad.\n\nThats what poppa always says!");
        }
        else if (numberJumps == 1) {
            talkWindow.SetText("When I return home in one month, I will be rich!");
        }
        else if (numberJumps == 2) {
            talkWindow.SetText("My momma and pop will be soooo proud!\nThey'll be all gassy and puffy and stuff!");
        }
        else if (numberJumps == 3) {
            talkWindow.SetText("Pffff, my sisters said that this was too tough for me.\n\nThey were wrong! I am supertough!");
        }
        else if (numberJumps == 4) {
            talkWindow.SetText("It is kinda scary out here a bit.\n\nNo NO.\n\nI AM A STRONG BLOB.");
        } else {
            talkWindow.SetText("Jumpy McJumperton is what they should call me!");
        }

        // Call phase code for leaving
        nextJumpPoint = phaseList.Count < currentPhase + jumpDirection ? null : phaseList[currentPhase + jumpDirection];
        // The target joint pulls the ship toward the point while the fixed joint is released.
        GetComponent<TargetJoint2D>().target = nextJumpPoint.transform.position;
        GetComponent<TargetJoint2D>().enabled = true;
        GetComponent<FixedJoint2D>().enabled = false;

        GetComponentsInChildren<Thruster>().ToList().ForEach(x => x.isOn = true);

        // Prepare hooks run on leaving; the Trigger hooks run on arrival in Update.
        if (nextJumpPoint != null) {
            // Call dock stuff for leaving
            var dock = nextJumpPoint.GetComponent<Dock>();
            if (dock != null) {
                dock.Prepare();
            }
            var phase = nextJumpPoint.GetComponent<Phase>();
            if (phase != null) {
                phase.Prepare();
            }
        }
        isJumping = true;
    }

    //-------------------------

    public void FastForward() {
        // Finishes the current jump at once. It charges the full day cost, moves the ship onto the
        // target, zeroes its velocity, and calls Update directly so arrival is handled in this
        // frame.
        if (isJumping) {
            days = jumpDayStart - jumpSpeed;
            transform.position = nextJumpPoint.transform.position;
            body.velocity = Vector2.zero;
            Update();

            // Turns the skybox by a random 100 to 199 degrees to cover the skipped travel.
            skybox.transform.eulerAngles += Vector3.up * Random.Range(100, 200);
        }
    }

    //----------------------

    public void ResetGame() {
        Time.timeScale = 1f;
        // Reloading the active scene rebuilds the ship and its windows from the scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Time.timeScale = 1f;
    }

    //-------------

    public void Exit() {
        Application.Quit();
    }

    //------------------------
    public void FadeText(Vector3 worldPos, string text,Color color, float fadeTime) {
        // Spawns a label under the main canvas and passes the world position, colour and fade time
        // to its SetText.
        var fadeText = Instantiate(fadeTextPrefab).GetComponent<FadeText>();
        fadeText.transform.SetParent(mainCanvas.transform);
        fadeText.SetText(worldPos, text, color, fadeTime);
    }
}
