/*
 * Drives one park visitor per frame. While riding, it bounces around its slot on the attraction
 * and skips everything else. Otherwise it picks a target by its lowest need, walks road cells in
 * the direction each Road reports, and boards when the direction runs out. Off the roads it walks
 * toward the park entrance, and on the entrance cell it is moved onto an adjoining road when
 * PeopleManager's shared gap allows. Non-king visitors are removed when idle too long, and score
 * their visits through AddPoints when they cannot pay or a need reaches zero.
 */
using System;
using UnityEngine;

public class Person : MonoBehaviour {

	public float WalkSpeed = 20f;
	/// <summary>
	/// Start adds up to this much at random, so a default visitor walks at 20 to 20.25 units per
	/// second.
	/// </summary>
	public float WalkSpeedVariation = .25f;

	public int Money = 50;
	public int Happiness = 100;
	public int Food = 100;
	public int Sanitation = 100;

    public float yOffset;

    public float BounceSpeed = 2f;

    /// <summary>
    /// Needs below these thresholds steer target choice, checked food first, then happiness, then
    /// sanitation.
    /// </summary>
    public int RequireFoodRange = 25;

    public int RequireHappinessRange = 25;

    public int RequireSanitaryRange = 25;

    public float BounceDistance = .05f;

    public float AmusementDuration = 1f;

    /// <summary>
    /// Seconds without reaching a new road cell or boarding before a non-king visitor is removed.
    /// </summary>
    public float MaxWaitTime = 3f;

    // Private
    private PlacementManager _placementManager;
    private Road.ConnectDirection _travelDirection;
    private Vector3 _travelUnitVec;
    private BlockStructure _target;

    private bool _inAmusement;
    private float _currentAmusementTime;
    private BlockStructure _amusement;

    private Vector3 _attractionLocation;
    private Vector3 _preAttractionLocation;
    private int _attractionSlot;

    private Vector3 _bounceOffset;
    private Vector3 _currentBounce;

    private bool _initialized;
    private float _distanceInBlock = 0;
    private int _lastBlockX;
    private int _lastBlockY;

    private bool _passedBlock;
    /// <summary>
    /// Counts rides with positive HappinessGain and becomes the visitor's award in AddPoints when
    /// leaving.
    /// </summary>
    public int _placesBeen;
	public int PlacesBeen {
		get { return _placesBeen; }
	}

	private float _currentMaxWaitTime = 0;

	protected void Start() {
		_placementManager = PlacementManager.Instance;
		_travelDirection = Road.ConnectDirection.None;
        WalkSpeed += (UnityEngine.Random.value * WalkSpeedVariation);

    }



	protected void Update() {
        if (_inAmusement) {
            _currentAmusementTime += Time.deltaTime;
            // Boarding sets the timer to -RideTime, so a ride lasts RideTime plus
            // AmusementDuration: 4 and 1 give 5 seconds.
            if (_currentAmusementTime > AmusementDuration) {
                _inAmusement = false;
                _amusement.RemoveRider(_attractionSlot);
                transform.position = _preAttractionLocation;
            } else {
                // When the current offset is within 0.05 of its goal, a new random goal inside a
                // cube of half-width BounceDistance is chosen.
                if (Vector3.Distance(_currentBounce, _bounceOffset) < 0.05f) {
                    float bounceX = UnityEngine.Random.Range(-BounceDistance, BounceDistance);
                    float bounceY = UnityEngine.Random.Range(-BounceDistance, BounceDistance);
                    float bounceZ = UnityEngine.Random.Range(-BounceDistance, BounceDistance);

                    _bounceOffset = new Vector3(bounceX, bounceY, bounceZ);
                }
                Vector3 inc = _bounceOffset - _currentBounce;
                inc.Normalize();

                _currentBounce += inc * BounceSpeed * Time.deltaTime;

                transform.position = _attractionLocation + _currentBounce;

                // Riders skip the wait timer, needs, movement and last-cell tracking this frame.
                return;
            }
        }

		_currentMaxWaitTime += Time.deltaTime;

		// Removed without scoring; names containing "King" are exempt here and in the other leave
		// paths below.
		if (_currentMaxWaitTime > MaxWaitTime && !name.Contains("King")) {
			Destroy(this.gameObject);
			return;
		}

		var myPosition = transform.position;
        // Rounds then integer-divides, so x 7.6 with BlockSize 4 gives 8 / 4, which is cell 2.
        int gridX = Mathf.RoundToInt(myPosition.x) / _placementManager.BlockSize;
        int gridY = Mathf.RoundToInt(myPosition.z) / _placementManager.BlockSize;
        var block = _placementManager.GetBlock(gridX, gridY);

        // With no target or no road direction, this block tries to board and then redraws the
        // target.
        if (_target == null || _travelDirection == Road.ConnectDirection.None) {
            // Boarding needs a prior direction (_initialized) and a new cell since the last try
            // (_passedBlock), so a visitor that finds no free slot waits for its next cell before
            // retrying.
            if (_target != null && _travelDirection == Road.ConnectDirection.None && _initialized && _passedBlock) {
                _passedBlock = false;

                if (Money >= _target.PersonPrice) {
                    _currentMaxWaitTime = 0;
                    _attractionSlot = _target.AddRider();

                    // A slot of -1 means no rider was added, and nothing is paid.
                    if (_attractionSlot != -1) {
                        _target.PersonArrived(this);
                        Money -= _target.PersonPrice;
                        _inAmusement = true;
                        if (_target.HappinessGain > 0) {
                            _placesBeen++;
                        }
                        _amusement = _target;
                        _preAttractionLocation = transform.position;
                        _attractionLocation = _target.RandomAttractionPoint(_attractionSlot);

                        transform.position = _attractionLocation;
                        _currentAmusementTime = -_target.RideTime;
                        _passedBlock = false;
                    }
                } else {
					if(!name.Contains("King")) {
						Singleton<PeopleManager>.Instance.AddPoints (_placesBeen);
						Destroy (this.gameObject);
						return;
					}
                }
            }

			// Needs drop by one per road cell, also while this check is skipped, so they may have
			// passed zero.
			if (Happiness <= 0 || Food <= 0) {
				if (!name.Contains("King")) {
					Singleton<PeopleManager>.Instance.AddPoints (_placesBeen);
					Destroy (this.gameObject);
					return;
				}
			}

            // A target is drawn each frame this block runs, so a visitor standing still can switch
            // targets from frame to frame.
            if (Food < RequireFoodRange) {
                _target = _placementManager.RandomFoodAmusement();
            } else if (Happiness < RequireHappinessRange) {
                _target = _placementManager.RandomHappinessAmusement();
            } else if(Sanitation < RequireSanitaryRange) {
                _target = _placementManager.RandomSanitaryAmusement();
            } else {
                _target = _placementManager.RandomAmusement();
            }
        }

        if (!_inAmusement) {
            bool onRoad = block != null && block is Road;

            if (onRoad) {
                if (_initialized) {
                    // Needs and the wait timer change only on entering a new cell, so one cell
                    // costs one point of each need however long the walk through it takes.
                    if (_lastBlockX != gridX || _lastBlockY != gridY) {
                        _distanceInBlock = 0;
                        _passedBlock = true;
                        Food -= 1;
                        Happiness -= 1;
						Sanitation -= 1;
						_currentMaxWaitTime = 0;
                    }
                }

                Road roadBlock = (Road)block;

                if (_target != null) {
                    _travelDirection = roadBlock.DirectionToAmusement(_target);
                    switch (_travelDirection) {
                        case Road.ConnectDirection.Bottom:
                            _travelUnitVec = new Vector3(0.0f, 0.0f, -1.0f);
                            break;
                        case Road.ConnectDirection.Top:
                            _travelUnitVec = new Vector3(0.0f, 0.0f, 1.0f);
                            break;
                        case Road.ConnectDirection.Right:
                            _travelUnitVec = new Vector3(1.0f, 0.0f, 0.0f);
                            break;
                        case Road.ConnectDirection.Left:
                            _travelUnitVec = new Vector3(-1.0f, 0.0f, 0.0f);
                            break;
                        default:
                            _travelUnitVec = Vector3.zero;
                            break;
                    }

                    // _initialized becomes true at the first real direction and stays true.
                    if (_travelDirection != Road.ConnectDirection.None) {
                        _initialized = true;
                    }
                } else {
                    _travelUnitVec = Vector3.zero;
                }

                // Yaw faces the travel direction: Top is +z at 0 degrees and Right is +x at 90.
                // With None, the rotation is left as it was.
                switch (_travelDirection) {
                    case Road.ConnectDirection.Left:
                        transform.eulerAngles = new Vector3(0.0f, -90.0f, 0.0f);
                        break;
                    case Road.ConnectDirection.Right:
                        transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
                        break;
                    case Road.ConnectDirection.Top:
                        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                        break;
                    case Road.ConnectDirection.Bottom:
                        transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                        break;
                }

                // Moves along one axis per frame, so WalkSpeed 20 at 0.016 s moves 0.32 units.
                float deltaX = _travelUnitVec.x * WalkSpeed * Time.deltaTime;
                float deltaZ = _travelUnitVec.z * WalkSpeed * Time.deltaTime;

                _distanceInBlock = Mathf.Abs(deltaX) + Mathf.Abs(deltaZ);

                myPosition.x += deltaX;
                myPosition.z += deltaZ;

                myPosition.y = -yOffset;

                transform.position = myPosition;
            } else if (block != null && block.name.Contains("Entrance")) {
                // Looks up the roads around the entrance cell the visitor stands on.
                PlacementManager.NeighborResult neighbors = _placementManager.GetNeighbors(gridX, gridY);

                for (int i = -1; i <= 1; i++) {
                    for (int j = -1; j <= 1; j++) {
                        BlockStructure neighborBlock = neighbors.Get(i, j);
                        // All nine cells around and including this one are scanned. After one
                        // move, ResetSpawntime makes SpawnAvailable false for the rest of the loop
                        // when PersonTimeGap is not negative.
                        if (neighborBlock != null && neighborBlock is Road && Singleton<PeopleManager>.Instance.SpawnAvailable() && ((Road)neighborBlock).HasPath()) {
                            transform.position = neighborBlock.transform.position + new Vector3(-.25f, 0f, -.25f);
                            Singleton<PeopleManager>.Instance.ResetSpawntime();
                        }
                    }
                }
            } else {
                // Away from roads and the entrance, the visitor walks in a straight line toward
                // ParkEntrance; at that point, normalizing the zero vector leaves it still.
                Vector3 diff = _placementManager.ParkEntrance - myPosition;
                diff.Normalize();
                float deltaX = diff.x * WalkSpeed * Time.deltaTime;
                float deltaZ = diff.z * WalkSpeed * Time.deltaTime;

                myPosition.x += deltaX;
                myPosition.z += deltaZ;

                myPosition.y = -yOffset;

                transform.position = myPosition;
            }
        }


        // Stored every non-riding frame so the next frame can tell when a new cell was entered.
        _lastBlockX = gridX;
        _lastBlockY = gridY;
    }

    protected void OnDrawGizmos() {
        // Drawn at position plus yOffset, which is y 0 while walking since y is set to -yOffset.
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + new Vector3(0f, yOffset, 0f), 0.25f);
    }
}
