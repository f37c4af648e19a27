using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player movement. Jumping uses a velocity impulse; teleporting mirrors y around 0 and flips
/// gravity to swap between floor and ceiling.
/// </summary>
public class Player : MonoBehaviour {

    // The sprite to use when on the top side.
    public Sprite topCharacter;
    // The sprite to use when on the bottom side.
    public Sprite bottomCharacter;
    
    // The high to jump with on the current side.
    private float jumpHeight;

    // The initial position of the player.
    private Vector3 initialPosition;

    // Wether player is flipped or not.
    private bool topSide = true;

    // Wether the player is dead or not.
    public bool dead;

    // Wether the player is in the air or not.
    private bool inAir;

    // Wether the player is falling from a square or not.
    private bool fallingFromSquare;

    // Wether the ad has finished and wether player is teleporting or not.
    private bool adFinished = true;
    private bool teleporting;

    // The mobile detector rect trasnform.
    public RectTransform teleportDetector;
    public RectTransform jumpDetector;

    // The reference to the particles effect manager.
    private PlayerParticleManager particleManager;

    // The reference to the game manager script.
    private LevelControl gameControl;

    // The reference to the new best script.
    private UINewBest newBest;

    // The reference to the player rigid body.
    private Rigidbody2D rigBody;

    // The sprite renderer reference.
    private SpriteRenderer spriteRender;

    // The reference to the player animator.
    private Animator anim;

    // The reference to the animation names hash.
    private int shrinkAnimHash;
    private int expandAnimHash;
    private int deathAnimHash;

    // The reference to the layer masks.
    private int groundLayer = 256;
    private int squareLayer = 512;

    // The Awake method is called when the script instance is being loaded
    void Awake() {
        // Get reference to some objects
        gameControl = GameObject.FindGameObjectWithTag("LevelScripts").GetComponent<LevelControl> ();
        newBest = GameObject.FindGameObjectWithTag ("UINewBest").GetComponent<UINewBest> ();
        particleManager = GetComponent<PlayerParticleManager> ();
        rigBody = GetComponent<Rigidbody2D>();
        spriteRender = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();

        // Get reference to anim hashes.
        shrinkAnimHash = Animator.StringToHash("Shrink");
        expandAnimHash = Animator.StringToHash("Expand");
        deathAnimHash = Animator.StringToHash ("Dead");

        // Ray length for square checks: half the collider height plus a small margin.
        distanceToGround = GetComponent<BoxCollider2D>().bounds.extents.y + 0.05f;

        // Set position of player.
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/7, 0));
        // Placed one seventh of the screen width from the left, at a fixed height above 0, so
        // teleport can mirror it to -0.85.
        transform.position = new Vector3(pos.x, 0.85f, transform.position.z);
        
        initialPosition = transform.position;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag ("Collectable") && dead != true) {
            // Animation for collectable taking is defined in this coroutine.
            StartCoroutine (collider.GetComponent<CollectablePickup>().collectAnimation());
        } else if (collider.gameObject.CompareTag ("LevelEnd") && dead != true) {
      
            gameControl.end ();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Handle square, triangle and spike collision.
        if (collision.gameObject.CompareTag("Square"))
        {
            Collider2D collider = collision.collider;

            Vector3 center = collider.bounds.center;

            bool hit = false;
            bool hitTop = false;

            foreach (ContactPoint2D contact in collision.contacts)
            {
                if (topSide)
                {

                    // A side hit is a contact left of the square's centre and more than 0.25 below
                    // its top. Landing on top is not a hit. On the ceiling side the test mirrors
                    // against the bottom edge.
                    if (contact.point.x < center.x && contact.point.y < (collider.bounds.max.y - 0.25f))
                    {
                        hit = true;

                    }
                    else
                    {
                        hit = false;
                    }

                    if (contact.point.y >= collider.bounds.max.y)
                    {
                        hitTop = true;
                    }
                    else
                    {
                        hitTop = false;
                    }
                } else
                {
                    if (contact.point.x < center.x && contact.point.y > (collider.bounds.min.y + 0.25f))
                    {
                        hit = true;

                    }
                    else
                    {
                        hit = false;
                    }

                    if (contact.point.y <= collider.bounds.min.y)
                    {
                        hitTop = true;
                    }
                    else
                    {
                        hitTop = false;
                    }
                }

                // Checked per contact, so several contacts can start killPlayer more than once in
                // one collision; dead is only set inside that coroutine.
                if (hit && !dead)
                {
                    string source = getObstacleParent(collider.gameObject);
                    StartCoroutine(killPlayer(source));
                }
            }

        } else if (collision.gameObject.CompareTag("Triangle") && !dead)
        {
            string source = getObstacleParent(collision.gameObject);
            StartCoroutine(killPlayer(source));
        } else if (collision.gameObject.CompareTag("Spike") && !dead)
        {
            string source = getObstacleParent(collision.gameObject);
            StartCoroutine(killPlayer(source));
        }
    }

    void FixedUpdate()
    {
        // The physics part of the Update method or (equivalent).

        if (LevelControl.gameRunning || TutorialManager.tutorialActive)
        {
            if (isTouchingGround())
            {
                particleManager.enableTrailParticle();
                inAir = false;

            }
            else if (isTouchingSquare())
            {
                particleManager.disableTrailParticle();
                inAir = false;
                fallingFromSquare = false;
            }
            else if (!fallingFromSquare)
            {
                particleManager.disableTrailParticle();
                fallingFromSquare = true;
                inAir = true;

                // Mantain side rotation.
                if ((int)transform.rotation.eulerAngles.z == 0)
                {
                    StartCoroutine(rotate(-90f));
                }
                if ((int)transform.rotation.eulerAngles.z == 270)
                {
                    StartCoroutine(rotate(-180f));
                }
                if ((int)transform.rotation.eulerAngles.z == 180)
                {
                    StartCoroutine(rotate(-270f));
                }
                if ((int)transform.rotation.eulerAngles.z == 90)
                {
                    StartCoroutine(rotate(-360f));
                }

            }

            // Input.mousePosition is already in screen space, and with a null camera
            // WorldToScreenPoint returns it unchanged.
            bool jump = Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(jumpDetector, RectTransformUtility.WorldToScreenPoint(null, Input.mousePosition));

            if (jump)
            {
                if (isTouchingGround() || isTouchingSquare())
                {
                    

                    // Rotate the player before jump.
                    if ((int)transform.rotation.eulerAngles.z == 0)
                    {
                        StartCoroutine(rotate(180f));
                    }
                    if ((int)transform.rotation.eulerAngles.z == 90)
                    {
                        StartCoroutine(rotate(270f));
                    }
                    if ((int)transform.rotation.eulerAngles.z == 180)
                    {
                        StartCoroutine(rotate(360f));
                    }
                    if ((int)transform.rotation.eulerAngles.z == 270)
                    {
                        StartCoroutine(rotate(90f));
                    }

                    particleManager.disableTrailParticle();
                    inAir = true;
                    // The sign follows the side, so on the ceiling the impulse pushes down,
                    // against the flipped gravity.
                    jumpHeight = topSide ? 24.5f : -24.5f;

                    rigBody.velocity = Vector2.up * jumpHeight;

                    GameStats.increaseJumps();
                }
                
            }
        }
        
    }

    void Update()
    {

        if (TutorialManager.tutorialActive)
        {
            particleManager.disableTrailParticle();
        }

        // Player can only teleport when he's on the ground or on the roof
        if (LevelControl.gameRunning || TutorialManager.tutorialActive)
        {
            // teleporting blocks retriggers while holding the button during the 0.2 s teleport
            // coroutine.
            if (!teleporting)
            {
                if (isTouchingGround() || isTouchingSquare())
                {
                    bool tp = Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(teleportDetector, RectTransformUtility.WorldToScreenPoint(null, Input.mousePosition));

                    if (tp)
                    { // use mouseclick over teleportDetector instead for mobile
                        AudioManager.playSoundEffect(AudioManager.playerTeleportSFX);
                        GameStats.increaseTeleports();
                        StartCoroutine(teleport());
                        // Set right after starting the coroutine; the coroutine first yields, so
                        // nothing resets it before this line.
                        teleporting = true;
                        particleManager.spawnTeleportParticle();
                    }
                }
            }
        }
        else
        {
            particleManager.disableTrailParticle();
        }
    }

    /// <summary>
    /// Returns the name of the ancestor directly under the scene root, used as the death source for
    /// analytics. For an object that is itself the root, this would hit a null parent.
    /// </summary>
    private string getObstacleParent(GameObject obstacle) {
        Transform current = obstacle.transform;

        while (current.parent != obstacle.transform.root) {
            current = current.parent;
        }

        return current.name;
    }

    // The resetPlayer method is used when the player hits an obstacle or when he has died,
    // this method uses the ground truth data from the player's awake to reset his position.
    public void resetPlayer() {

        // Reset the side the player so we can start with top side if needed.
        if (!topSide) {
            topSide = true;
            spriteRender.flipY = false;
            rigBody.gravityScale *= -1;
            jumpHeight *= -1;
            particleManager.resetParticles ();
        }

        rigBody.velocity = Vector3.zero;

        // topSide is always true here after the block above, so this always uses initialPosition.
        transform.position = this.topSide ? this.initialPosition : new Vector3(initialPosition.x, (initialPosition.y * (-1)), 0);
        transform.rotation = Quaternion.identity;

        spriteRender.sprite = topCharacter;
        spriteRender.enabled = true;
        anim.ResetTrigger (deathAnimHash);
        dead = false;
    }

    private IEnumerator killPlayer(string source) {
        float restartGameDelay = 1;

        LevelControl.gameRunning = false;
        dead = true;
        anim.SetTrigger (deathAnimHash);
        particleManager.spawnDeathParticle();
        particleManager.disableTrailParticle();

        // A longer delay gives time for the new-best display when the rounded percentage beats the
        // stored completion.
        if (Mathf.Round(LevelPercentage.percentage) > GameStats.getLevelCompletion(LevelControl.currentLevel)) {
            restartGameDelay = 2.5f;
            newBest.showNewBest ();
        }

        AnalyticsManager.gameOver (LevelControl.currentLevel, source, (int) LevelPercentage.percentage, GameStats.getAttempts(LevelControl.currentLevel));

        AudioManager.playSoundEffect (AudioManager.playerDeathSFX);

        // Progress and collectibles are saved on death as well as on completion.
        GameStats.increaseLevelCompletion ();
        GameStats.increaseCollectibles (CollectablePickup.totalCollected);
        GameStats.saveData ();
        SocialManager.reportAttemptsAchievement ();
        SocialManager.reportJumpAchievement ();
        SocialManager.reportTeleportAchievement ();
        SocialManager.reportCollectablesAchievement ();

        yield return new WaitForSeconds (restartGameDelay);

        // A rewarded video takes priority over an interstitial. Reset hides the level behind the
        // ad, and the restart below starts the one run once it closes.
        if (gameControl.adsManager.showRewardedVideo ()) {
            gameControl.reset ();
            Advertisements.Instance.ShowRewardedVideo (OnVideoInterstitialClosed);
            adFinished = false;
            AnalyticsManager.adShown ("Video");
            // Waits until one of the close callbacks sets adFinished.
            yield return new WaitUntil (() => true == adFinished);
        } else if (gameControl.adsManager.showInterstitial()) {
            gameControl.reset ();
            Advertisements.Instance.ShowInterstitial(OnInterstitialClosed);
            adFinished = false;
            AnalyticsManager.adShown("Interstitial");
            yield return new WaitUntil (() => true == adFinished);

        }
        

        // Holds the restart while the game is paused.
        while (LevelControl.gamePaused) {
            yield return new WaitForEndOfFrame ();
        }   

        gameControl.restart ();
    }

    void OnInterstitialClosed() {
        Debug.Log ("Interstitial Closed");
        adFinished = true;
        AnalyticsManager.adFinished ("Interstitial", true);
    }

    void OnVideoInterstitialClosed(bool completed) {
        Debug.Log ("Video Closed");
        adFinished = true;
        AnalyticsManager.adFinished ("Video", completed);
    }

    // The yielded rotate method is called whenever we need to rotate the player when he is
    // jumping between surfaces.
    private IEnumerator rotate(float zRotation) {
        Quaternion startingRotation = this.transform.rotation;
        Quaternion targetRotation = Quaternion.Euler(0, 0, zRotation);

        float elapsedTime = 0;
        float time = 0.2f;

        // Runs for about 0.2 s, then snaps to the exact target so the quarter-turn checks match
        // again.
        while (elapsedTime <= time)
        {
            elapsedTime += Time.deltaTime;
            this.transform.rotation = Quaternion.Slerp(startingRotation, targetRotation, elapsedTime / time);

            yield return new WaitForEndOfFrame();
        }

        this.transform.rotation = targetRotation;
    }

    // The yielded teleport method takes cares of the teleporting animationa and the change of side.
    private IEnumerator teleport()
    {
        anim.SetTrigger(shrinkAnimHash);
        // The side swap happens 0.05 s into the shrink, between the two animation triggers.
        yield return new WaitForSeconds(.05f);

        anim.SetTrigger(expandAnimHash);

        topSide = !topSide;

        spriteRender.sprite = topSide ? topCharacter : bottomCharacter;
        spriteRender.flipY = topSide ? false : true;
        particleManager.switchSide (topSide);

        // Mirrors y around 0; floor and ceiling positions are assumed symmetric.
        transform.position = new Vector2(transform.position.x, transform.position.y * -1);

        // Gravity is flipped after moving so the player is pulled toward the new surface.
        rigBody.gravityScale *= -1;

        yield return new WaitForSeconds(.15f);

        teleporting = false;
        anim.ResetTrigger(expandAnimHash);
        anim.ResetTrigger(shrinkAnimHash);
    }

    /// <summary>
    /// Called from an animation event, presumably at the end of the death animation, to hide the
    /// sprite.
    /// </summary>
    public void disablePlayerAnimationEvent() {
        spriteRender.enabled = false;
    }

    // The isTouchingGround method returns a boolean refering wheter the players touches
    // the ground layer or not.
    private bool isTouchingGround()
    {

        RaycastHit2D hit;
        if (topSide)
        {
            // A 1-unit ray toward the current surface; any hit on the ground layer counts as
            // touching it.
            hit = Physics2D.Raycast(transform.position, -Vector2.up, 1f, groundLayer);
        }
        else
        {
            hit = Physics2D.Raycast(transform.position, Vector2.up, 1f, groundLayer);
        }
        return hit;
    }

    private float distanceToGround;

    // The isTouchingSquare method returns a boolean referring to wether the square layer returned
    // an hit or not by multiple bottom vertice raycasting.
    private bool isTouchingSquare()
    {

        // Three rays at -0.8, 0 and +0.8 in x. Any one hit counts, so standing on a square edge
        // still registers.
        Vector3 bottomLeftVertice = new Vector3(transform.position.x - 0.8f, transform.position.y, transform.position.z);
        Vector3 bottomCenterVertice = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        Vector3 bottomRightVertice = new Vector3(transform.position.x + 0.8f, transform.position.y, transform.position.z);

        Debug.DrawLine(bottomLeftVertice, bottomLeftVertice - new Vector3(0, distanceToGround, 0), Color.red);
        Debug.DrawLine(bottomCenterVertice, bottomCenterVertice - new Vector3(0, distanceToGround, 0), Color.red);
        Debug.DrawLine(bottomRightVertice, bottomRightVertice - new Vector3(0, distanceToGround, 0), Color.red);

        RaycastHit2D hitLeft;
        RaycastHit2D hitCenter;
        RaycastHit2D hitRight;

        if (topSide)
        {
            hitLeft = Physics2D.Raycast(bottomLeftVertice, -Vector2.up, distanceToGround, squareLayer);
            hitCenter = Physics2D.Raycast(bottomCenterVertice, -Vector2.up, distanceToGround, squareLayer);
            hitRight = Physics2D.Raycast(bottomRightVertice, -Vector2.up, distanceToGround, squareLayer);
        }
        else
        {
            hitLeft = Physics2D.Raycast(bottomLeftVertice, Vector2.up, distanceToGround, squareLayer);
            hitCenter = Physics2D.Raycast(bottomCenterVertice, Vector2.up, distanceToGround, squareLayer);
            hitRight = Physics2D.Raycast(bottomRightVertice, Vector2.up, distanceToGround, squareLayer);
        }

        if (hitLeft || hitCenter || hitRight)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
