/*
 * Drives the track layers each frame and keeps world coordinates small. Awake caches any boss
 * obstacles, wakes every layer and then preinstantiates the recycler pool. Update does nothing
 * until controller is set, for example by CacheReferences. Once layer 0 has laid track past
 * resetMathDistance and the player stands just past the start of one of its tracks, ResetMath
 * shifts tracks, player, camera and controller back along z together.
 */
using UnityEngine;

public class TrackGenerator : MonoBehaviour
{
	public Transform cameraHolder;
	public Controller controller;
	public bool createObstacles = false;
	public TrackLayer[] layers;
	public Transform playerTransform;

	public float trackRenderDistance = 500;

	public void Awake()
	{
		BossBehaviour bossBehaviour = FindObjectOfType<BossBehaviour>();
		if (bossBehaviour)
		{
			bossBehaviour.CacheObstacles();
		}
		foreach (TrackLayer layer in layers)
		{
			layer.AwakeLayer(this);
		}
		// Runs only after the boss obstacles are cached and every layer is awake.
		MainObjRecycler.Instance.objectRecycler.PreInstantiate();
	}

	public void BeginObstacleGeneration()
	{
		createObstacles = true;
	}

	public void CacheReferences()
	{
		playerTransform = FindObjectOfType<PlayerScript>().transform;
		controller = FindObjectOfType<Controller>();
		cameraHolder = FindObjectOfType<CameraController>().transform;
		controller.trackGenerator = this;
	}

	public void DeactivateObstaclesAroundPlayer(float aDistance)
	{
		foreach(TrackLayer layer in layers)
		{
			layer.DeactivateObstaclesAroundPlayer(aDistance);
		}
	}

	public void Reset()
	{
		foreach (TrackLayer layer in layers)
		{
			layer.Reset();
		}
	}

	void ResetMath()
	{
		// The first active track of layer 0 lands at z = 0. For example, with shiftZ 1000, a
		// playerZ of 1005 becomes 5.
		float shiftZ = layers[0].activeTracks[0].transform.position.z;
		// The player colliders stay off while everything moves and are turned back on afterwards.
		SetActivePlayerCollision(false);
		foreach(TrackLayer tl in layers)
		{
			foreach (Track track in tl.activeTracks)
			{
				track.transform.position -= new Vector3(0.0f, 0.0f, shiftZ);
			}
			tl.trackCurrentZ -= shiftZ;
		}
        // The shift is added to the distance travelled so far before playerZ is shifted, so totals keep
        // growing across origin resets.
        controller.accumulatedPlayerZ += shiftZ;
		controller.playerZ -= shiftZ;
		playerTransform.transform.position -= new Vector3(0.0f, 0.0f, shiftZ);
		cameraHolder.position -= new Vector3(0.0f, 0.0f, shiftZ);
		SetActivePlayerCollision(true);
	}

	void SetActivePlayerCollision(bool aVal)
	{
		controller.characterCollider.enabled = aVal;
		controller.GetComponent<Collider>().enabled = aVal;
	}

	private void Update()
	{
		if (controller == null)
		{
			return;
		}

		foreach (TrackLayer trackLayer in layers)
		{
			trackLayer.UpdateLayer();
		}

		if (layers[0].trackCurrentZ >= SingletonMonoPrefab<Constants>.Instance.resetMathDistance)
		{
			foreach (Track track in layers[0].activeTracks)
			{
				// The shift happens only while the player is less than 10 units past the start of
				// an active track in layer 0.
				if (track.transform.position.z < controller.playerZ)
				{
					if (controller.playerZ < track.transform.position.z + 10)
					{
						ResetMath();
						break;
					}
				}
			}
		}
	}
}
