/*
 * Keeps the player's trail, jump, death and teleport particle effects matched to the side the
 * player is on. Awake caches renderers and the trail emission module and gives every effect the
 * top material, and Start places the trail at the sprite's lower rear corner and records that
 * spot. switchSide mirrors the trail, swaps materials and flips the jump rotation, while a
 * coroutine changes the teleport effect only after its duration. resetParticles restores the
 * top-side state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerParticleManager : MonoBehaviour {

  public Material topParticleMaterial;
  public Material bottomParticleMaterial;

  public ParticleSystem trailParticle;
  public ParticleSystem jumpParticle;
  public ParticleSystem deathParticle;
  public ParticleSystem teleportParticle;

  /// <summary>
  /// Particle system modules act on the system itself, so toggling enabled on this cached copy
  /// starts or stops the trail's emission.
  /// </summary>
  ParticleSystem.EmissionModule trailParticleEmmision;

  ParticleSystemRenderer trailParticleRenderer;
  ParticleSystemRenderer jumpParticleRenderer;
  ParticleSystemRenderer deathParticleRenderer;
  ParticleSystemRenderer teleportParticleRenderer;

  float playerSpriteWidth;
  float playerSpriteHeight;

  Vector3 initialPositionTrailParticle;

  void Awake () {
    trailParticleEmmision = trailParticle.emission;

    trailParticleRenderer = trailParticle.GetComponent<ParticleSystemRenderer>();
    jumpParticleRenderer = jumpParticle.GetComponent<ParticleSystemRenderer>();
    deathParticleRenderer = deathParticle.GetComponent<ParticleSystemRenderer>();
    teleportParticleRenderer = teleportParticle.GetComponent<ParticleSystemRenderer>();

    trailParticleRenderer.material = topParticleMaterial;
    jumpParticleRenderer.material = topParticleMaterial;
    deathParticleRenderer.material = topParticleMaterial;
    teleportParticleRenderer.material = topParticleMaterial;

    // extents are half the sprite's world-space size, so a sprite 1 unit wide gives 0.5.
    playerSpriteWidth = GetComponent<SpriteRenderer>().bounds.extents.x;
    playerSpriteHeight = GetComponent<SpriteRenderer>().bounds.extents.y;
  }

  void Start () {
    // Example: player at (0, 2) with extents (0.5, 0.5) puts the trail at (-0.5, 1.8), keeping the
    // trail's own z.
    trailParticle.transform.position = new Vector3(
      transform.position.x - playerSpriteWidth,
      transform.position.y - playerSpriteHeight + 0.3f,
      trailParticle.transform.position.z
    );

    initialPositionTrailParticle = trailParticle.transform.position;
  }

  IEnumerator changeTeleportParticle(bool topSide) {
    // Waiting one duration lets the running teleport burst finish with its old material and
    // gravity before both are changed and the object is hidden.
    yield return new WaitForSeconds(teleportParticle.duration);
    teleportParticleRenderer.material = topSide? topParticleMaterial : bottomParticleMaterial;
    // Negating reverses the direction teleport particles fall on every switch.
    teleportParticle.gravityModifier *= -1;
    teleportParticle.gameObject.SetActive(false);
  }

  public void switchSide(bool topSide) {
    StartCoroutine(changeTeleportParticle(topSide));

    // Negating y mirrors the trail across y = 0, so -0.2 becomes 0.2. x stays at the sprite's
    // rear edge.
    trailParticle.transform.position = new Vector3(
      transform.position.x - playerSpriteWidth,
      trailParticle.transform.position.y * -1,
      trailParticle.transform.position.z
    );
    trailParticleRenderer.material = topSide? topParticleMaterial : bottomParticleMaterial;
    jumpParticleRenderer.material = topSide? topParticleMaterial : bottomParticleMaterial;
    // Top side uses -90 about x and bottom side 90, so the jump burst points the opposite way on
    // each side.
    jumpParticle.transform.rotation = topSide? Quaternion.Euler(-90, 0, 0) : Quaternion.Euler(90, 0, 0);
    deathParticleRenderer.material = topSide? topParticleMaterial : bottomParticleMaterial;
  }

  public void resetParticles() {
    trailParticle.transform.position = initialPositionTrailParticle;
    trailParticleRenderer.material = topParticleMaterial;
    jumpParticleRenderer.material = topParticleMaterial;
    deathParticleRenderer.material = topParticleMaterial;
    teleportParticleRenderer.material = topParticleMaterial;
    jumpParticle.transform.rotation = Quaternion.Euler(-90, 0, 0);
    // Returns gravity to a non-negative sign to match the top-side state set above.
    if (teleportParticle.gravityModifier < 0) {
      teleportParticle.gravityModifier *= -1;
    }
    deathParticle.gameObject.SetActive(false);
  }

  public void enableTrailParticle() {
    trailParticleEmmision.enabled = true;
  }

  public void disableTrailParticle() {
    trailParticleEmmision.enabled = false;
  }

  public void spawnTeleportParticle () {
    teleportParticle.transform.position = new Vector3(transform.position.x, transform.position.y, teleportParticle.transform.position.z);
    teleportParticle.gameObject.SetActive(true);
  }

  public void spawnJumpParticle(Collision2D collision, ContactPoint2D collisionPoint) {
    // Each jump gets its own copy, parented to the collided object so it moves with that object,
    // and destroyed after 3 seconds.
    GameObject go = Instantiate(jumpParticle.gameObject);
    go.transform.parent = collision.gameObject.transform;
    
    // A contact point with positive world y puts the copy 0.6 below the player, and any other
    // contact 0.6 above it; the copy keeps the template's z.
    if(collisionPoint.point.y > 0) {
      go.transform.position = new Vector3(
        transform.position.x,
        transform.position.y - 0.6f,
        jumpParticle.transform.position.z
      );  
    }
    else {
      go.transform.position = new Vector3(
        transform.position.x,
        transform.position.y + 0.6f,
        jumpParticle.transform.position.z
      );
    }
    
    

    Destroy(go, 3);
  }

  public void spawnDeathParticle () {
    // Switching the object off before moving it lets reactivation start the effect again at the
    // new position.
    deathParticle.gameObject.SetActive(false);
    deathParticle.transform.position = new Vector3(transform.position.x, transform.position.y, deathParticle.transform.position.z);
    deathParticle.gameObject.SetActive(true);
  }
}
