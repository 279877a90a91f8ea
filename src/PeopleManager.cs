/*
 * Singleton that turns visitor scores into a grade, spawns visitors at the park entrance and runs
 * the king event. Each Update recomputes rank from points and advances a spawn timer scaled by
 * rank. Once spent gold passes a threshold, it spawns a king who picks a quest after a delay, and
 * DemandFufilled ends that quest. Person instances call AddPoints when leaving and share one
 * entrance gap through SpawnAvailable and ResetSpawntime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class PeopleManager : Singleton<PeopleManager> {
	public Person[] People;

	public int AdmissionCost = 25;
	public float PeopleSpawnRate = 1f;
	public float PersonTimeGap = 1f;

	public float KingDemandTime = 30f;
	public float KingSpendingRequirement = 500f;
	public bool OnePerson;

	public Person King;
	public Camera KingCamera;
	public Vector3 KingCameraOffset;
	public RectTransform KingCamScreen;
	public Text KingDemandText;
	public Text PointsText;
	public Text GradeText;

	public string[] KingQuests;

    // Private
	private float _currentKingDemandTime;
	private float _currentSpawnTime;
	private float _currentPersonEntranceTime;
	private int _kingDemand;

	private int _rank;
	private int _points;

    private Person _king;


	public int KingDemand {
		get { return _kingDemand; }
	}

	public int Points {
		get { return _points; }
	}

	public int Rank {
		get { return _rank; }
	}

	protected void Start() {
		// -1 marks that no king quest is active; Update and DemandFufilled both rely on it.
		_kingDemand = -1;
	}

	public void AddPoints(int count) {
		// Each award is reduced by the current rank, so count 5 at rank 3 adds 2, and count 0
		// subtracts 3.
		_points += count - _rank;
	}

	protected void Update() {
		PointsText.text = _points.ToString();
		// Integer division gives one rank per 200 points: 450 points is rank 2, shown as C. Ranks
		// outside 0 to 8 leave the grade text as it was.
		_rank = _points / 200;

		switch (_rank) {
			case 0:
				GradeText.text = "F";
				break;
			case 1:
				GradeText.text = "D";
				break;
			case 2:
				GradeText.text = "C";
				break;
			case 3:
				GradeText.text = "B";
				break;
			case 4:
				GradeText.text = "A";
				break;
			case 5:
				GradeText.text = "A+";
				break;
			case 6:
				GradeText.text = "S";
				break;
			case 7:
				GradeText.text = "SS";
				break;
			case 8:
				GradeText.text = "SSS";
				break;
		}
		if (PlacementManager.Instance.HasEntrance) {
			// Higher rank spawns faster: at rank 5 the timer runs 1.5 times as fast.
			_currentSpawnTime += Time.deltaTime * (1f + _rank/10f);
			if (_currentSpawnTime > PeopleSpawnRate) {
				var personIndex = UnityEngine.Random.Range(0, People.Length);
				var personToSpawn = People[personIndex];

				// Only a template with more money than the admission spawns; the timer resets
				// either way, so a poor draw loses that spawn slot.
				if (personToSpawn.Money > AdmissionCost) {
					var personInstance = UnityEngineExtensions.Instantiate<Person>(this, personToSpawn.gameObject);
					PlacementManager.Instance.AddGold(AdmissionCost);
					personInstance.Money -= AdmissionCost;

					personInstance.transform.position = PlacementManager.Instance.ParkEntrance;
				}

				if (OnePerson) {
					// A large negative timer stops further spawns for practical purposes.
					_currentSpawnTime = -1e8f;
				} else {
					_currentSpawnTime = 0f;
				}
			}
			_currentPersonEntranceTime += Time.deltaTime;

			// Reached only while no quest is active; once a quest is chosen this block is skipped
			// until DemandFufilled sets the demand back to -1.
			if (_kingDemand == -1 && PlacementManager.Instance.SpentGold > KingSpendingRequirement) {
				if (_king == null) {
					_king = UnityEngineExtensions.Instantiate<Person>(this, King.gameObject);
					_king.transform.position = PlacementManager.Instance.ParkEntrance;
					KingCamScreen.gameObject.SetActive(true);
					_currentKingDemandTime = 0f;
					KingDemandText.text = "THE BLING DADDY KING HAS ARRIVED";
				}
				_currentKingDemandTime += Time.deltaTime;

				if (_currentKingDemandTime > KingDemandTime) {
					// Resetting spent gold means another full KingSpendingRequirement must be
					// spent before the next king arrives.
					_kingDemand = UnityEngine.Random.Range(0, KingQuests.Length);
					PlacementManager.Instance.ResetSpentGold();
				}
			}

			if (_king != null) {
				// The spawned king is kept fed, happy and paying.
				_king.Food = 200;
				_king.Happiness = 200;
				_king.Money = 200;
				KingCamera.transform.position = _king.transform.position + KingCameraOffset;

				if (_king.gameObject == null) {
					_king = null;
					KingCamScreen.gameObject.SetActive(false);
				}
			}
			else {
				KingCamScreen.gameObject.SetActive(false);
			}
		}

		if (_kingDemand != -1) {
			KingDemandText.text = KingQuests[_kingDemand];
		}
	}

	public void DemandFufilled() {
		_kingDemand = -1;
		KingDemandText.text = "THE BLING DADDY KING IS PLEASED";
		// Added directly, so unlike AddPoints the rank is not deducted.
		_points += 50;

		if (_king != null && _king.gameObject != null) {
			Destroy(_king.gameObject);
			_king = null;
		}
	}

	public bool SpawnAvailable() {
		// The gap timer grows only while the park has an entrance; Person resets it after moving a
		// visitor onto a road.
		return _currentPersonEntranceTime > PersonTimeGap;
	}

	public void ResetSpawntime() {
		_currentPersonEntranceTime = 0f;
	}
}
