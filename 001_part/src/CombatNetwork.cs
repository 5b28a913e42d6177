using UnityEngine;
using System.Collections.Generic;

public class UnitCoffin // data structure that will transfer Unit prefabs to the UI
{
	public int unitID;
	public int amount;
	public Rect rectangleIfReward; // if this coffin is used to display the amount of levelReward in the post-game stats, this determines where to draw it, will be different than the grid

	public UnitCoffin(int unitID, int amount)
	{
		this.unitID = unitID;
		this.amount = amount;
	}
}

public class RewardObject
{
	public bool drawThis = true;
	public int amount;
	public Rect rectangle;
	public Texture texture;
	public bool drawText;
	public string text;
}

public class PresetWave
{
	public string waveName;
	public int throwers;
	public int grunts;
	public int shamans;
}

#region Projectiles
public class ProjectileControlScript : MonoBehaviour
{
	public GameObject target; // target to fly towards
	public float speed;
	public float hitRange;
	private float hitRangeSquared;

	private float distance; // distance between prefab this script is attached to and target
	private Vector3 direction; // direction vector from this projectile's position to target
	private Vector3 targetLocation; // location of target

	void Start ()
	{
		// Starts inactive. The owning unit activates it for each shot and sets its target; Start
		// runs on the first shot, which already has its target and flies.
		if (target == null)
		{
			gameObject.SetActiveRecursively(false);
		}
		hitRangeSquared = hitRange * hitRange;
	}
	
	void Update ()
	{
		if (target != null) // if it has someone to target to run towards, damn kamikaze bitches
		{
			// Aims half a unit above the target's origin.
			targetLocation = target.transform.position + new Vector3(0, 0.5f, 0); // calculate target's position
			direction = targetLocation - gameObject.transform.position; // translate towards target's position
			direction.Normalize();
			transform.position += direction * speed * Time.deltaTime;
			transform.LookAt(targetLocation);
			
			// Compared squared to avoid a square root.
			distance = (targetLocation - transform.position).sqrMagnitude;
			if (distance <= hitRangeSquared) // target is reached, deactivate now
			{
				gameObject.SetActiveRecursively(false);
			}
		}
		else // straggling projectile... kill self
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
#endregion

public class StarScript : MonoBehaviour // in-game resource
{
	public int energy = 1;
	public float collectRange = 1.2f;

	CombatFramework framework;

	bool approachBase = false; // Whether you've been pickup to fly towards the playerBase
	GameObject playerBase;

	void Start ()
	{
		foreach (GameObject baseGameObject in GameObject.FindGameObjectsWithTag("CombatBase"))
		{
			if (baseGameObject.GetComponent<BaseScript>().enemyBase == false)
			{
				playerBase = baseGameObject;
			}
		}
	}

	void Update ()
	{
		if (framework == null) // i put this here in case singleton doesn't work....
		{
			framework = GameObject.FindGameObjectWithTag("Framework").GetComponent<CombatFramework>();
		}

		if (approachBase) // move towards player base if it got picked up
		{
			// Checked before moving, so the star is destroyed on the first frame it is within
			// collectRange.
			if ((transform.position - playerBase.transform.position).sqrMagnitude <= collectRange * collectRange) // close enough to the base, remove it
			{
				Destroy(gameObject);
			}
			else // move towards it
			{
				// Moves at a fixed speed of 32 units per second toward the base.
				transform.Translate((playerBase.transform.position - transform.position).normalized * 32 * Time.deltaTime);
			}
		}
	}

	public void Collect()
	{
		// If Update has not yet found the framework, collecting does nothing and the star stays
		// put.
		if (framework != null)
		{
			Fabric.EventManager.Instance.PostEvent("CombatStarCollected", null);
			framework.energy += energy;
			// Energy is cleared so a second Collect call adds nothing more.
			energy = 0;
			approachBase = true;
		}
	}

	private void OnGUI()
	{
		if (!approachBase && TutorialAgent.state == TutorialState.WAIT_COMBAT_TO_END)
		{
			Vector2 drawLoc = Camera.main.WorldToScreenPoint(transform.position + Vector3.up);
			// Flips y because screen space counts up from the bottom and GUI space counts down.
			drawLoc.y = Screen.height - drawLoc.y;

			TutorialArrow.DrawInstance(drawLoc);
		}

	}
}

#region Unit Management
public class UnitContainer // bullshit container class for references
{
	public UnitInformation uInfo;
	public GameObject unit;
}

public class UnitDieScript : MonoBehaviour
{
	public bool animActive = false;
	bool played = false;
	Animation anim;

	void Start ()
	{
		anim = GetComponentInChildren<Animation>();
	}
	
	void Update ()
	{
		if (animActive && !played)
		{
			anim.Play("die");
			played = true;
		}
		// The sinking starts only after the die clip finishes.
		if (played && !anim.IsPlaying("die"))
		{
			transform.Translate(-Vector3.up * 1 * Time.deltaTime);
		}
		if (transform.position.y <= -1)
		{
			Destroy(gameObject);
		}
	}
}

public class UnitPrefabContainer : MonoBehaviour
{
	public List<UnitPrefabInformation> prefabInformations;

	/// <summary>
	/// Linear search. Returns null when no entry matches the unitID.
	/// </summary>
	public UnitPrefabInformation GetPrefabInfo(int unitID)
	{
		foreach (UnitPrefabInformation info in prefabInformations)
		{
			if (info.unitID == unitID)
			{
				return info;
			}
		}
		return null;
	}

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}

[System.Serializable]
public class UnitPrefabInformation
{
	public int unitID;
	public GameObject unitPrefab;
	public Texture2D unitImage;
	public Texture2D unitBWImage;
	public Texture2D unitSilhouette;
}

public class UnitScript : MonoBehaviour
{
	public string SoundEventSpawn;
	public string SoundEventAttack;
	public string SoundEventAttackBase;
	public string SoundEventHit;
	public string SoundEventDie;

	private List<GameObject> enemyUnits = new List<GameObject>(); // list of enemies to attack
	public AIState state = AIState.ApproachBase; // what state is it in bruh
	public GameObject damageParticlePrefab;
	private GameObject damageParticle;
	private float damageParticleTimer;
	public float damageParticleTime = 0.2f;
	public GameObject projectileParticlePrefab; // the ammunition will be an existing particle, not one that gets generated per-shooting. That way we can assign per-unit trails and bullet shit
	private GameObject projectileParticle; // the projectile prefab it throws
	private GameObject target; // current target
	private bool targetIsBase = true; // is the current target a base?

	// Some positions related info
	private Vector3 waypoint; // if you're in A, you need to go here because there's a unit in the way that'll have collision with you. Will be set on the fly, not an inspector setting.
	private bool targetIsAlive; // retained target is alive, for combat purposes. For pursuing purposes, just re-call the agro scan again
	private GameObject enemyBase; // reference to enemy base in hierarchy
	public float reScoutTime = 2.5f; // how long units must, after general idling, look for a new enemy if the agro range changes and one becomes near. Should probably be several seconds.
	private float reScoutTimer; // timer for re-scouting
	public float energyAmount; // amount of energy dropped upon death, only for enemies
	public float agroRange; // range enemy units look for enemies
	[HideInInspector]
	public float agroSquared; // cache value, sqrt is expensive!
	public float attackRange; // attack range, must always be > collisionSquared
	[HideInInspector]
	public float attackSquared; // cache value same reason as above; determine attack distance = square of this
	public float collisionRange; // radius of this unit's collision object. this unit won't try to crash into another unit because they have radii
	[HideInInspector]
	public float collisionSquared; // cache value, square of above
	public float moveSpeed; // movement speed in units per second
	public float health; // health units, unit dies when this goes to 0, increases when spawning from base
	public float maxHealth; // unit health's maximum value
	public float damage; // amount of damage it deals with a single shot
	public Vector3 calculatedVelocity; // how fast the unit is moving in the previous frame, useful for predicting where they'll be
	public float attackSpeed = 0.75f; // in seconds
	private float attackTimer = 0; // Yeah, B.O.B ripoff with a timer instead of coroutine. fuk it
	public int team; // is it the enemy or the player
	public int unitNumber; // what is my spawn number, this will differentiate this unit from the rest
	
	private List<GameObject> allUnits; // we will occassionally need to loop through all units to look for new enemies or for collisions
	Animation anim; // animation component
	private GameObject visuals; // for visual rotation

	public int unitID;
	public void SetStats(CombatUnitInformation unitInfo)
	{
		attackRange = unitInfo.attackRange;
		energyAmount = unitInfo.energyAmount;
		agroRange = unitInfo.agroRange;
		collisionRange = unitInfo.collisionRange;
		damage = unitInfo.damage;
		health = unitInfo.health;
		maxHealth = unitInfo.health;
		moveSpeed = unitInfo.moveSpeed;
		attackSpeed = unitInfo.attackSpeed;
		unitID = unitInfo.unitID;

		// The timer starts full, so a new unit can attack on its first frame in range.
		attackTimer = attackSpeed;
	}

	void Awake ()
	{
		anim = gameObject.GetComponentInChildren<Animation>();

		// Damage particle generation and inactivation
		damageParticle = (GameObject)Instantiate(damageParticlePrefab, gameObject.transform.position, Quaternion.identity);
		damageParticle.active = false;

		// Projectile generation (if exists) and inactivation
		if (projectileParticlePrefab != null)
		{
			projectileParticle = (GameObject)Instantiate(projectileParticlePrefab, gameObject.transform.position, Quaternion.identity);
			projectileParticle.SetActiveRecursively(false);
		}
	}

	void RandomizeAnim ()
	{
		if (anim && anim.GetClip ("move"))
		{
			// Starting the move clip at a random phase keeps units from walking in step.
			anim["move"].normalizedTime = Random.Range(0.0f, 1.0f);
		}
	}
	
	void Start ()
	{
		combatUI = GameObject.FindGameObjectWithTag("CombatUI").GetComponent<NewCombatUI>();
		visuals = transform.FindChild("Visuals").gameObject;
		// Registration happens in Start, so a unit spawned this frame is not seen by other units'
		// scans until then. Die and ResetDestroy must undo all three registrations.
		CombatManager.units[team].Add(gameObject); // add to list of units that cuntroller will track
		CombatManager.gameObjectLocations.Add(this, this.transform); // add to list of gamelocations that gamecontroller will track for energy calculation
		CombatManager.allUnits.Add(gameObject);
		unitNumber = CombatManager.GetUnitNumber();

		GameObject[] bases = GameObject.FindGameObjectsWithTag("CombatBase");
		for (int i = 0; i < bases.Length; i++)
		{
			if (team == 0 && bases[i].GetComponent<BaseScript>().enemyBase == true)
			{
				enemyBase = bases[i];
			}
			if (team == 1 && bases[i].GetComponent<BaseScript>().enemyBase == false)
			{
				enemyBase = bases[i];
			}
		}

		state = AIState.ApproachBase;

		// Get pre-processing calculations in order
		if (team == 0)
		{
			// This holds a reference to the shared team list rather than a copy, so it always
			// reflects current spawns and deaths.
			enemyUnits = CombatManager.units[1];
		}
		else
		{
			enemyUnits = CombatManager.units[0];
		}
		allUnits = CombatManager.allUnits;
		agroSquared = agroRange * agroRange;
		// The attack range is widened by this unit's own radius before squaring. Example:
		// attackRange 2 and collisionRange 0.5 give 2.5, so attackSquared is 6.25. This runs once
		// in Start, so values set by SetStats after Start are not widened or re-squared.
		attackRange = attackRange + collisionRange;
		attackSquared = attackRange * attackRange;
		collisionSquared = collisionRange * collisionRange;

		RandomizeAnim ();

		Fabric.EventManager.Instance.PostEvent(SoundEventSpawn, gameObject);

		// unitID 5 is the only unit that deals splash damage.
		if (unitID == 5) splashDamage = true;
	}

	bool splashDamage;

	#region States
	public enum AIState // seems less convenient than prefab-based but i wouldn't know since i never use prefab-based tools. Easier to customize this script-based "merged" versions.
	{
		ApproachBase, // infinitely low priority, enemy will always run towards a base if it can
		ApproachEnemy, // medium priority, enemy will run towards a nearby enemy
		ApproachWaypoint, // highest priority, enemy will run towards a waypoint to avoid friendly collision
		AttackBase, // lowest priority, enemy that has reached a base target will attack it forever until dead
		AttackEnemy, // medium priority, same as above, except it's when an enemy is within range
	}

	void TargetEnemyBase() // targets the enemy base
	{
		target = enemyBase;
		targetIsBase = true;
	}
	
	void TargetUnit(GameObject unit) // target the unit specified by param
	{
		if (unit != null)
		{
			target = unit;
			targetIsBase = false;
		}
	}

	/// <summary>
	/// Returns true only when some unit lies within agro range. foundUnit is null otherwise and on
	/// an empty list. On equal distances, the later unit in the list wins.
	/// </summary>
	bool GetClosestOnAgro(List<GameObject> units, out GameObject foundUnit) // Scans list for closest unit, useful when chasing units down
	{
		bool foundInRange = false; // return value
		foundUnit = null;

		if (units.Count == 0) // don't bother running the rest if no enemies exist, also hopefully prevent random crashes on if we removed all units for whatever reason
		{
			return foundInRange;
		}

		GameObject closestUnit = units[0];
		float closestDistance = (transform.position - units[0].transform.position).sqrMagnitude;
		if (closestDistance <= agroSquared)
		{
			foundInRange = true;
		}

		foreach (GameObject unit in units) // loop through all enemies and figure out which one is closest
		{
			float tempDistance = (transform.position - unit.transform.position).sqrMagnitude;
			if (tempDistance <= agroSquared)
			{
				foundInRange = true;
				if (tempDistance <= closestDistance)
				{
					closestDistance = tempDistance;
					closestUnit = unit;
				}
			}
		}

		if (foundInRange == false)
		{
			closestUnit = null;
		}

		// The only reason you're returning two items (not like Scheme) is because you need a bool to know whether it ever found a unit in that list
		// for example, this enemy unit may be no where near an enemy, so you need to return some
		// warning because otherwise you'll have target/attack issues later on.
		foundUnit = closestUnit;
		return foundInRange;
	}

	bool IsTargetStillOnAgroRange() // if you targetted a far unit, it'll continue chasing unless you get within distance
	// can be useful in scrimmages, because it prevents units from running away, but also super useful because then they will automatically run towards
	// a base when they are done chasing.
	{
		if (target != null) // if target exists, perform check
		{
			float distanceSquared = (gameObject.transform.position - target.transform.position).sqrMagnitude;
			float targetRangeSquared = target.GetComponent<UnitScript>().collisionSquared;
			// Squared radius is added to the squared agro range in the same way as the attack
			// check. This throws if the target has no UnitScript, for example a base.
			if (distanceSquared <= agroSquared + targetRangeSquared) // got within agro range, might just be using targetIsStillAlive so we don't have to call GetClosestTargetOnRange as freq.
			{
				return true;
			}
		}
		return false;
	}

	bool TargetInAttackRange() // returns whether the new target is within attack range
	{
		if (target != null)
		{
			float targetRange; // handcode result

			if (!targetIsBase) // target is a unit, calculate target radius accordingly. else set it to a const value like 1
			{
				targetRange = target.GetComponent<UnitScript>().collisionSquared;
			}
			else
			{
				targetRange = 1;
			}
			
			// Compares squared distance against attackSquared plus the target's squared radius,
			// which is not the square of the summed radii. Example: attackSquared 6.25 and a
			// target radius of 0.5 give 6.5, a reach of about 2.55 rather than 3. Bases always add
			// a flat 1.
			if ((transform.position - target.transform.position).sqrMagnitude <= attackSquared + targetRange) // meets range cond, return
			{
				return true;
			}
		}

		return false;
	}
	
	bool IsWithinSplashRange(Vector3 checkPosition, GameObject targetToCheck, float range) // returns whether the new target is within attack range
	{
		if (targetToCheck != null)
		{
			float rangeSquared = range * range;
			if ((checkPosition - targetToCheck.transform.position).sqrMagnitude <= rangeSquared) // meets range cond, return
			{
				return true;
			}
		}
		
		return false;
	}

	bool TargetInAttackRange(GameObject targetToCheck) // returns whether the new target is within attack range
	{
		if (targetToCheck != null)
		{
			float targetRange; // handcode result
			
			// This branches on the field targetIsBase, not on targetToCheck, so the radius term
			// follows whatever the current target is.
			if (!targetIsBase) // target is a unit, calculate target radius accordingly. else set it to a const value like 1
			{
				targetRange = targetToCheck.GetComponent<UnitScript>().collisionSquared;
			}
			else
			{
				targetRange = 1;
			}
			
			if ((transform.position - targetToCheck.transform.position).sqrMagnitude <= attackSquared + targetRange) // meets range cond, return
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion
	#region Activities
	void Move() // move towards the current target
	{
		if (target != null)
		{
			Vector3 targetLocation = target.transform.position; // I swapped gameobjects with Transforms because it is less expensive....
			targetLocation.y = 0;
			Vector3 ourLocation = transform.position;
			ourLocation.y = 0;
			Vector3 calculatedTranslation = (targetLocation - ourLocation).normalized * moveSpeed;
			calculatedVelocity = calculatedTranslation;
			transform.Translate(calculatedTranslation * Time.deltaTime);
		}
	}

	void AttackUnit() // attacks your current target... damages it
	{
		// Reaching this while the target is a base sends the unit back to approach instead of
		// attacking.
		if (targetIsBase) // re-entry to the attack state... State machine safety failsafe
		{
			state = AIState.ApproachBase;
		}
		else if (target != null) // target must exist, this if is to be safe only. We shouldn't go to approach base because you'll "randomly" run after someone
		{
			if (projectileParticle != null)
			{
				projectileParticle.SetActiveRecursively(true);
				projectileParticle.transform.position = gameObject.transform.position + new Vector3(0, 1, 0);
				projectileParticle.GetComponent<ProjectileControlScript>().target = target;
			}
			if (splashDamage)
			{
				Debug.Log("SPLASH");
				target.GetComponent<UnitScript>().ReceiveDamage(damage);
				// Works on a copy so that removing candidates does not change the shared enemy
				// list, which ReceiveDamage and Die may also edit during this loop.
				List<GameObject> remainingEnemies = new List<GameObject>(enemyUnits);
				remainingEnemies.Remove(target);
				bool exists = true;
				
				// The position is read before the loop because the first target may already be
				// destroyed by its own ReceiveDamage call.
				Vector3 hitPosition = target.transform.position;
				float splashDamageRange = 5; 
				// Each pass takes the closest remaining enemy within agro range of this unit and
				// removes it from the copy. The loop ends once none is left, so every enemy inside
				// the agro circle is checked once. Only those within 5 of the first target's
				// position take the full damage.
				do
				{
					GameObject newTarget;
					GetClosestOnAgro(remainingEnemies, out newTarget);
					if (newTarget == null)
					{
						exists = false;
					}
					else
					{
						remainingEnemies.Remove(newTarget);
						bool inSplashRange = IsWithinSplashRange(hitPosition, newTarget, splashDamageRange); 
						if (inSplashRange)
						{
							newTarget.GetComponent<UnitScript>().ReceiveDamage(damage);
						}
					}
				}
				while (exists);
							
			}
			else
			{
				target.GetComponent<UnitScript>().ReceiveDamage(damage);
			}
			Fabric.EventManager.Instance.PostEvent(SoundEventAttack, gameObject);
		}
	}
	
	void AttackBase() // attacks your current target
	{
		if (projectileParticle != null)
		{
			projectileParticle.SetActiveRecursively(true);
			projectileParticle.transform.position = gameObject.transform.position + new Vector3(0, 0.5f, 0);
			projectileParticle.GetComponent<ProjectileControlScript>().target = target;
		}
		// A base target is assumed to carry a BaseScript.
		target.GetComponent<BaseScript>().ReceiveDamage(damage); // Delegation, the bases will take care of themselves
		Fabric.EventManager.Instance.PostEvent(SoundEventAttackBase, target);
	}
	
	public void ReceiveDamage(float damageAmount) // decreases health, dies when it reaches... 0?
	{
		// A unit already dead this frame (its Destroy waits for the frame's end) takes no more hits,
		// so Die runs once.
		if (health <= 0)
		{
			return;
		}
		if (!damageParticle.active)
		{
			damageParticle.active = true;
			damageParticleTimer = damageParticleTime;
		}
		health -= damageAmount;
		// Death triggers at zero or below. Die destroys the object at the end of the frame, so the
		// sound call below still runs.
		if (health <= 0)
		{
			Die();
			Fabric.EventManager.Instance.PostEvent(SoundEventDie, gameObject);
		}
		else
		{
			Fabric.EventManager.Instance.PostEvent(SoundEventHit, gameObject);
		}
	}

	bool CheckCollisions(List<GameObject> units, out Vector3 outputWaypoint) // a prototype, but it works lmao
	{
		Vector3 calcWaypoint = Vector3.zero;
		Vector3 deltaTarget = Vector3.zero;
		
		foreach (GameObject unit in units)
		{
			if (unit != gameObject && unit != null && gameObject != null) // if result, then the unit is not ourself and not missing
			{
				UnitScript unitScript = unit.GetComponent<UnitScript>();

				if (target != null)
				{
					deltaTarget = target.transform.position - transform.position;
				}

				// Projects this unit one frame ahead using last frame's velocity, so a collision
				// is caught before the overlap happens. Only the first overlapping unit in the
				// list is handled before returning.
				Vector3 deltaVector = gameObject.transform.position + calculatedVelocity * Time.deltaTime - unit.transform.position; // get delta vector if we advance one frame forward, we are currently trying to run into something
				if (deltaVector.sqrMagnitude <= collisionSquared + unitScript.collisionSquared) // same as another unit's collision... bump into each other
				{
					// The detour direction is deltaTarget rotated 45 degrees and scaled by 1.5
					// times the summed radii. Example: deltaTarget (1,0,0) gives (1,0,1)
					// normalized on one side and (1,0,-1) on the other. Which side is used depends
					// on the team and on the sign of x.
					if ((transform.position.x < 0 && team == 0) || (transform.position.x > 0 && team == 1)) // We need to make up a waypoint, i'll do in a crude way. We mirror the velocity along the X axis.
					{
						calcWaypoint = new Vector3(deltaTarget.x - deltaTarget.z, 0, deltaTarget.x + deltaTarget.z).normalized * ((unitScript.collisionRange + collisionRange) * 1.5f) + transform.position;
					}
					else
					{
						calcWaypoint = new Vector3(deltaTarget.x + deltaTarget.z, 0, deltaTarget.z - deltaTarget.x).normalized * ((unitScript.collisionRange + collisionRange) * 1.5f) + transform.position;
					}

					if (state == AIState.ApproachBase || state == AIState.ApproachEnemy || state == AIState.ApproachWaypoint) // you are in a free-walking state
					{
						Vector3 correctionVector = transform.position - unit.transform.position; // correct me
						// This is the overlap depth: the summed radii minus the current distance.
						// It is negative when the units are not yet touching, which pulls them
						// together slightly.
						float adjacentLength = collisionRange + unitScript.collisionRange - correctionVector.magnitude; // unit's resting position "length"
						correctionVector.Normalize(); // get normalized vector
						correctionVector *= adjacentLength; // multiply it to get a normalized version not touching the other unit
						
						// Only 20% of the overlap is corrected per frame. A unit that is attacking
						// is never pushed, so the mover takes the whole share. Otherwise both
						// units split it half and half.
						if (unitScript.state == AIState.AttackBase || unitScript.state == AIState.AttackEnemy)
						{
							transform.Translate(correctionVector * 0.2f);
						}
						else
						{
							transform.Translate(correctionVector * 0.5f * 0.2f);
							unit.transform.Translate(-correctionVector * 0.5f * 0.2f);
						}
					}
					
					outputWaypoint = calcWaypoint;
					return true;
				}
			}
		}

		outputWaypoint = calcWaypoint;
		return false;
	}

	bool IsWaypointReached() // returns whether you've reached the waypoint.
	{
		// The waypoint counts as reached once the unit is within its own collision radius.
		if ((transform.position - waypoint).sqrMagnitude <= collisionSquared)
		{
			return true;
		}
		return false;
	}

	void MoveTowardsWaypoint() // same as Move, but to waypoint
	{
		Vector3 targetLocation = waypoint; 
		targetLocation.y = 0;
		Vector3 ourLocation = transform.position;
		ourLocation.y = 0;

		Vector3 calculatedTranslation = (targetLocation - ourLocation).normalized * moveSpeed;
		calculatedVelocity = calculatedTranslation;
		transform.Translate(calculatedTranslation * Time.deltaTime);
	}

	NewCombatUI combatUI;
	public GameObject energyPrefab;

	void Die()
	{
		if (team == 1)
		{
			combatUI.AddKilledEnemy(unitID);
		}

		// Remove References
		CombatManager.units[team].Remove(gameObject);
		CombatManager.gameObjectLocations.Remove(this);
		CombatManager.allUnits.Remove(gameObject);

		// Visual detach, for animation purposes
		visuals.transform.parent = null;
		visuals.GetComponent<UnitDieScript>().animActive = true;
		// Energy producing AND updating, useless bullshit, but I'm figuring all this out, as you can see from the parent script. 
		CombatFramework framework = GameObject.FindGameObjectWithTag("Framework").GetComponent<CombatFramework>();
		if (framework != null)
		{
			framework.energySpawnCalculator += energyAmount;
			// Fractional energy builds up across deaths, and at most one star spawns per death.
			// Example: energyAmount 0.4 gives a star on the third kill, leaving 0.2 carried over.
			if (framework.energySpawnCalculator >= 1)
			{
				framework.energySpawnCalculator--;
				GameObject.Instantiate(energyPrefab, gameObject.transform.position, Quaternion.identity);
			}
		}

		// Destroy junk that might clutter stuff
		Destroy(damageParticle);
		Destroy(projectileParticle);
		Destroy(gameObject);
	}
	
	public void ResetDestroy()
	{
		Debug.Log("Pet returned in reset");
		// Remove References
		CombatManager.units[team].Remove(gameObject);
		CombatManager.gameObjectLocations.Remove(this);
		CombatManager.allUnits.Remove(gameObject);
		
		Destroy(damageParticle);
		Destroy(projectileParticle);
		Destroy(gameObject);
	}

	#endregion
	#region Update
	void Update ()
	{
		#region Particle deactivator
		damageParticleTimer -= Time.deltaTime;
		// The timer keeps counting below zero. Deactivation simply repeats every frame.
		if (damageParticleTimer <= 0)
		{
			damageParticle.active = false;
		}
		#endregion
		#region Per frame weird updates

		if (!CombatManager.paused)
		{
			damageParticle.transform.position = gameObject.transform.position; // for lack of a better way to do so
			// The attack clip is rescaled to last exactly attackSpeed seconds, so each swing
			// matches one timer cycle. Example: a 1.5 s clip with attackSpeed 0.75 plays at speed
			// 2.
			foreach (AnimationState state in anim) // these units don't have impact frames, so simply adjust the animation speed so it lines up with the timer. fuk it
			{
				state.speed = 1;
				if (state.name == "attack")
				{
					state.speed = state.length / attackSpeed;
				}
			}
			attackTimer += Time.deltaTime;
		}
		
		#endregion
		
		if (!CombatManager.paused)
		{
			switch (state)
			{
				case AIState.ApproachBase:
				{
					anim.CrossFade ("move");
					reScoutTimer = 0;
					TargetEnemyBase ();
					Vector3 waypointLocation;
					// Splash units skip collision avoidance while approaching the base. The enemy
					// scan below still runs in the same frame, so it can override the switch to
					// ApproachWaypoint.
					if (!splashDamage && CheckCollisions(allUnits, out waypointLocation))
					{
						waypoint = waypointLocation;
						state = AIState.ApproachWaypoint;
					}
					GameObject newTarget;
					if (GetClosestOnAgro(enemyUnits, out newTarget)) {
						TargetUnit (newTarget);
						state = AIState.ApproachEnemy;
					} else if (TargetInAttackRange ()) {
						state = AIState.AttackBase;
						RandomizeAnim();
					} else {
						if (target != null) {
							visuals.transform.LookAt (new Vector3 (target.transform.position.x, 0, target.transform.position.z));
						}
						Move ();
					}
					break;
				}
				case AIState.ApproachEnemy: {
					anim.CrossFade ("move");
					reScoutTimer = 0;
					if (TargetInAttackRange ()) {
						RandomizeAnim();
						state = AIState.AttackEnemy;
					} else if (target == null) {
						state = AIState.ApproachBase;
					} else {
						GameObject findAnotherTarget;
						// A closer enemy inside agro range takes over the target. The range check
						// that follows then runs against that new target.
						if (GetClosestOnAgro (enemyUnits, out findAnotherTarget)) {
							TargetUnit (findAnotherTarget);
							state = AIState.ApproachEnemy;
						}
						if (!IsTargetStillOnAgroRange ()) {
							state = AIState.ApproachBase;
						}
						else {
							Vector3 waypointLocation;
							if (CheckCollisions(allUnits, out waypointLocation)) { // checking collision
								waypoint = waypointLocation;
								state = AIState.ApproachWaypoint;
							}
							if (target != null) {
								visuals.transform.LookAt (new Vector3 (target.transform.position.x, 0, target.transform.position.z));
							}
							Move ();
						}
					}
					break;
				}
				case AIState.AttackBase:
				{
					reScoutTimer = 0;
					if (attackTimer >= attackSpeed) {
						anim.Play ("attack", PlayMode.StopSameLayer);
						AttackBase ();
						attackTimer = 0;
					} else if (!anim.IsPlaying ("attack")) {
						anim.CrossFade ("idle");
					}
					GameObject newTarget;
					if (GetClosestOnAgro (enemyUnits, out newTarget)) {
						TargetUnit (newTarget);
						state = AIState.ApproachEnemy;
					}
					if (!TargetInAttackRange ()) {
						state = AIState.ApproachBase;
					}
					else {
						if (target != null) {
							visuals.transform.LookAt (new Vector3 (target.transform.position.x, 0, target.transform.position.z));
						}
					}
					break;
				}
				case AIState.AttackEnemy: {
					reScoutTimer = 0;
					// The target may be destroyed on another unit's frame between the state change
					// and this one, so it is checked before the attack.
					if (target == null) { // this is here to prevent slow crashes because of race condition, there are two different frame where we call "TargetId" because the target may die, and it will
						// go straight to this state without doing a safety catch, hence null reference, and it will explode
						state = AIState.ApproachBase;
					} else {
						if (attackTimer >= attackSpeed) {
							anim.Play ("attack", PlayMode.StopSameLayer);
							AttackUnit ();
							attackTimer = 0;
						} else if (!anim.IsPlaying ("attack")) {
							anim.CrossFade ("idle");
						}
						
						if (!TargetInAttackRange ()) {
							state = AIState.ApproachEnemy;
						}
						else {
							if (target != null) {
								visuals.transform.LookAt (new Vector3 (target.transform.position.x, 0, target.transform.position.z));
							}
						}
					}
					break;
				}
				case AIState.ApproachWaypoint:
				{
					anim.CrossFade ("move");
					reScoutTimer += Time.deltaTime;
					MoveTowardsWaypoint ();
					visuals.transform.LookAt (new Vector3 (waypoint.x, 0, waypoint.z));
					GameObject newTarget;
					// The target is re-picked every frame while detouring. TargetUnit ignores
					// null, so the previous target stays when no enemy is in range.
					GetClosestOnAgro (enemyUnits, out newTarget);
					TargetUnit (newTarget);
					if (TargetInAttackRange ()) {
						state = AIState.AttackEnemy;
					}
					if (IsWaypointReached ()) { // reached destination
						TargetEnemyBase ();
						state = AIState.ApproachBase;
					}
					Vector3 waypointLocation;
					if (CheckCollisions(allUnits, out waypointLocation)) { // checking collision
						// After reScoutTime seconds of blocked detours, the waypoint jumps to an
						// offset beside the target: (2,0,2) for team 0 and (2,0,-2) for team 1.
						// With no target, the unit returns to approaching the base.
						if (reScoutTimer >= reScoutTime)
						{
							if (target != null) {
								// team*4 flips the z offset sign between the two teams.
								waypoint = target.transform.position + new Vector3 (2, 0, 2 - team*4);
							}
							else
							{
								state = AIState.ApproachBase;
							}
							reScoutTimer = 0;
						}
						else
						{
							waypoint = waypointLocation;
							state = AIState.ApproachWaypoint;
						}
					}
					break;
				}
			}
		}
		else
		{
			// While paused, every clip is frozen, and both the attack timer and the movement stop.
			foreach (AnimationState state in anim)
			{
				state.speed = 0;
			}
		}
	}
	#endregion
}
#endregion

#region Wave Spawning CLASSES
	public class UnitWave
	{
		public List<UnitInformation> waveUnits;
		public int waveNumber;
	}
#endregion

#region Dev Stuff
public class Dot : MonoBehaviour
{
	public int level;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
#endregion
