/*
 * Moves a tappable creature around the MicroGrid in short random hops, accepting a target square
 * when it is unreserved or has a road. Start moves it off a blocked square. Update either plays
 * the dance after a tap or walks toward the current target, and GetNewTarget picks the next
 * square. When no square is found, the creature plays the die animation and shows a sleep particle
 * until it is tapped again.
 */
using UnityEngine;

public class VillageWalker : MonoBehaviour
{
	public float speed = 1f;

	public float turningSpeed = 2f;

	public string clickAnimation = "idle";

	public string clickSoundEvent = "VoiceTurtleSpawn";

	public float clickTimeToAdd = 10f;

	/// <summary>
	/// Offsets per axis come from integer Random.Range(rangeMin, rangeMax), which excludes its
	/// upper bound, so with -1 and 3 each step is -1 to 2 squares.
	/// </summary>
	public int rangeMin = -1;

	public int rangeMax = 3;

	private MicroTestGrid grid;

	private WalkerState state;

	private Vector3 target;

	private Vector3 direction;

	private Vector2 gridPos;

	private bool dead;

	private float danceTime;

	public GameObject sleepParticle;

	private void Start()
	{
		GameObject gridObject = GameObject.FindWithTag("MicroGrid");
		if (gridObject)
		{
			grid = gridObject.GetComponent<MicroTestGrid>();
			gridPos = grid.WorldToGrid(base.transform.position);
			Vector2[] squares = new Vector2[1];
			squares[0] = grid.WorldToGrid(base.transform.position);
			// Up to 30 tries. Each offset is applied to the starting gridPos rather than the
			// previous try, so the creature stays within a few squares of where it was placed.
			for (int i = 0; i < 30; i++)
			{
				if (!grid.IsAnyOfTheseSquaresReserved(squares) || RoadHandler.IsThereRoad(squares[0].x, squares[0].y))
				{
					break;
				}
				int offsetX = Random.Range(rangeMin, rangeMax);
				int offsetY = Random.Range(rangeMin, rangeMax);
				base.transform.position = grid.GridToWorld(new Vector2(gridPos.x + offsetX, gridPos.y + offsetY));
				squares[0] = grid.WorldToGrid(base.transform.position);
			}
			GetNewTarget();
		}
		else
		{
			Debug.Log("Cant find grid");
		}
	}

	private void Update()
	{
		if (grid && Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			// Only a tap that hits this creature's own collider counts; it restarts the dance
			// timer and wakes it if asleep, to sleep again if it still has nowhere to go.
			if (base.collider.Raycast(ray, out hitInfo, 1000f))
			{
				danceTime = clickTimeToAdd;
				Fabric.EventManager.Instance.PostEvent(clickSoundEvent);
				FlurryAgent.Instance.logTurtleClicked();
				if (dead)
				{
					dead = false;
					Object.Destroy(sleepParticle);
				}
				GetNewTarget();
			}
		}
		// While danceTime is positive, walking pauses and the creature turns toward a fixed
		// direction at double turning speed.
		if (danceTime > 0f)
		{
			base.animation.CrossFade(clickAnimation);
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(new Vector3(1f, 0f, -1f)), Time.deltaTime * turningSpeed * 2f);
			danceTime -= Time.deltaTime;
		}
		else if (grid && !dead)
		{
			base.animation.CrossFade("move");
			base.transform.position += Time.deltaTime * direction * speed;
			// The tiny forward term keeps the look vector from being zero when direction is zero.
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(direction + Vector3.forward * 0.001f), Time.deltaTime * turningSpeed);
			// Arriving within 0.1 units of the target triggers the next pick.
			if (Vector3.Distance(base.transform.position, target) < 0.1f)
			{
				GetNewTarget();
			}
		}
	}

	public void GetNewTarget()
	{
		bool found = false;
		// Up to 50 random candidates around the current square; the first one that is unreserved
		// or has a road becomes the target.
		for (int i = 0; i < 50; i++)
		{
			gridPos = grid.WorldToGrid(base.transform.position);
			int offsetX = Random.Range(rangeMin, rangeMax);
			int offsetY = Random.Range(rangeMin, rangeMax);
			Vector2 candidate = new Vector2(gridPos.x + offsetX, gridPos.y + offsetY);
			Vector2[] squares = new Vector2[1] { candidate };
			if (!grid.IsAnyOfTheseSquaresReserved(squares))
			{
				found = true;
				target = grid.GridToWorld(candidate);
				direction = target - base.transform.position;
				direction.Normalize();
				break;
			}
			if (RoadHandler.IsThereRoad(gridPos.x + offsetX, gridPos.y + offsetY))
			{
				found = true;
				target = grid.GridToWorld(candidate);
				direction = target - base.transform.position;
				direction.Normalize();
				break;
			}
		}
		// Setting dead stops walking in Update, and a sleepParticle is placed at the creature. A
		// tap clears dead, destroys the particle and retries.
		if (!found)
		{
			base.animation.Play("die");
			dead = true;
			sleepParticle = (GameObject)Object.Instantiate(VillageAssetLinker.GetVillageParticle("sleepParticle"));
			sleepParticle.transform.position = base.transform.position;
		}
	}
}
