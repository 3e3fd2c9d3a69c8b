/*
 * Runs one darts round. Each dart is spawned kinematic at a start point, aimed by two swinging
 * angles, then released as a physics body. The first Interact press locks the horizontal swing and
 * the second throws, while Update keeps a single reused marker on an estimated landing point.
 * During flight Update detects the hit, pins the dart to the wall plane and starts cCountDiana,
 * which scores the dart and calls PrepareNewDart. PrepareNewDart spawns the next dart or, after
 * numDarts, broadcasts the result, shows it and tracks it. StartGame and EndGame bracket the round
 * and own the camera, light, UI screen and input registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cinemachine;
using MelroTia;
using MelroTia.UI;


public class Darts : MonoBehaviour
{
    private enum DartGameStage { WaitingShoot, WaitingForce, Flying, ShowResults };

    /// <summary>
    /// Local z of the wall plane: a flying dart past it counts as a hit and is moved back onto it.
    /// </summary>
    public float wallPosition = -0.18f;
    public float dartPointOffset = 0.15f;
    /// <summary>
    /// Radii in local units around the local origin, checked from the smallest: within 0.045 scores
    /// dianaScore, within 0.1 halfDianaScore, within 0.2 fullDianaScore, and beyond that nothing.
    /// </summary>
    public float dianaRadius = 0.045f;
    public float halfDianaRadius = 0.1f;
    public float fullDianaRadius = 0.2f;
    public int dianaScore = 50;
    public int halfDianaScore = 10;
    public int fullDianaScore = 1;
    public int numDarts = 6;
    public DartsGameFinishedEvent gameFinishEvent;

    public UIScreen uiPrefab;
    public PlayerSoundManager soundManager;
    public Transform dartStartPos;
    public GameObject dartPrefab;
    public GameObject markBallPrefab;
    public GameObject virtualCamera;
    public GameObject pointLight;
    /// <summary>
    /// Holds the landing marker, which is created on the first aiming frame, then reused and hidden
    /// while a dart flies.
    /// </summary>
    private List<GameObject> ballPool;


    [Header("Params dart random movement")]
    public float randomRadius;
    public float moveSpeed;

    [Header("Params dart control")]
    public float anglePositionSpeed;
    /// <summary>
    /// Maximum swing in degrees, used for both aim angles.
    /// </summary>
    public float anglePositionAmplitude;

    [Header("Params dart physics")]
    public float startingForceSpeed;
    public float startingAngle;
    public float forceMagnitude;

    [Header("Path Hints")]
    public float startOffset;

    private GameObject currenDart;
    private float shootAngle;
    private float shootAngleHoriz;
    private int dianas;
    private List<GameObject> darts;
    DartGameStage currentStage;
    private bool hasHit;
    private bool dartsStarted;
    private bool hasFinished;
    private int currentScore;
    private Vector3 previousPos;
    /// <summary>
    /// Counts darts spawned, not darts scored: it rises when a dart is prepared, so the UI shows
    /// numDarts - countDarts remaining.
    /// </summary>
    private int countDarts;
    private UIMinigamesDarts uiminigame;

    /// <summary>
    /// False while the horizontal angle swings; the first Interact sets it, and after that the
    /// vertical angle swings.
    /// </summary>
    private bool horizontalSelected;
    private float horizontalAngle;
    private bool audioDartHitPlayed;
    /// <summary>
    /// True from the hit until scoring is done, pausing Update so the same dart is not scored
    /// twice.
    /// </summary>
    private bool waitingForDart;
    void Start()
    {
        darts = new List<GameObject>();
        // Camera and light stay off until StartGame turns them on.
        virtualCamera.SetActive(false);
        pointLight.SetActive(false);
    }

    public void StartGame()
    {
        dianas = 0;
        currentScore = 0;
        hasFinished = false;

        // A new list, since EndGame already destroyed the previous round's markers.
        ballPool = new List<GameObject>();

        countDarts = 0;
        virtualCamera.SetActive(true);
        pointLight.SetActive(true);
        ManagerSingleton<UIManager>.get.ShowScreen(uiPrefab);
        uiminigame = (UIMinigamesDarts)ManagerSingleton<UIManager>.get.currentScreen;
        uiminigame.UpdateScore(0, numDarts - countDarts, numDarts);
        StartCoroutine(cStartGame());
        // Interact presses now reach OnInteractDarts until EndGame removes this registration.
        ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.MinigameDarts.Interact, OnInteractDarts);

    }

    private void OnInteractDarts(InputAction.CallbackContext obj)
    {
        // Presses in any other stage, such as during flight, are ignored.
        if (currentStage == DartGameStage.WaitingShoot)
        {
            if (!horizontalSelected)
            {
                horizontalSelected = true;
                return;
            }
            Shoot();
        }
    }

    System.Collections.IEnumerator cStartGame()
    {
        PrepareNewDart();
        dartsStarted = true;
        yield return null;
    }

    public void EndGame()
    {
        dartsStarted = false;
        StopAllCoroutines();
        waitingForDart = false;

        ballPool.ForEach(o => { Destroy(o); });
        ballPool.Clear();

        darts.ForEach(o => { Destroy(o); });
        darts.Clear();

        virtualCamera.SetActive(false);
        pointLight.SetActive(false);

        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.MinigameDarts.Interact, OnInteractDarts);
        ManagerSingleton<UIManager>.get.HideScreen();
    }

    void PrepareNewDart()
    {

        // Reached after the last dart is scored: with numDarts 6, the sixth call makes countDarts
        // 6, and the call made after scoring that dart lands here.
        if (countDarts >= numDarts)
        {
            hasFinished = true;

            if (gameFinishEvent != null)
            {
                DartsGameFinishedEventData data = new DartsGameFinishedEventData()
                {
                    dianas = dianas,
                    score = currentScore
                };

                gameFinishEvent.data = data;
                gameFinishEvent.Broadcast();
            }

            uiminigame.UpdateScore(currentScore, numDarts - countDarts, numDarts);
            uiminigame.ShowFinalResult(currentScore);

            var eventLabel = "Minigame";
            var actionLabel = "Darts";

            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, eventLabel, actionLabel, currentScore);

            return;
        }


        // Brings back the marker that Shoot hid, so it shows again while aiming.
        ballPool.ForEach(o => { o.SetActive(true); });

        currenDart = Instantiate(dartPrefab, dartStartPos.position, Quaternion.identity, transform);
        // Kinematic so the dart stays put while aiming; Shoot turns physics on.
        currenDart.GetComponent<Rigidbody>().isKinematic = true;
        currentStage = DartGameStage.WaitingShoot;

        shootAngle = startingAngle;
        shootAngleHoriz = 0;

        hasHit = false;

        horizontalSelected = false;

        darts.Add(currenDart.gameObject);
        countDarts++;
        uiminigame.UpdateScore(currentScore, numDarts - countDarts, numDarts);
    }

    void Update()
    {
        if (!dartsStarted) return;
        if (hasFinished) return;
        if (waitingForDart) return;

        if (currentStage == DartGameStage.WaitingShoot)
        {
            // Cosine swings between -1 and 1 over time, so the active angle sweeps from
            // -anglePositionAmplitude to +anglePositionAmplitude degrees.
            float angle = Mathf.Cos(anglePositionSpeed * Time.time);

            if (!horizontalSelected)
            {
                shootAngleHoriz = angle * anglePositionAmplitude;
                shootAngle = startingAngle;
                // Stores the horizontal angle so it stays fixed once the first press locks it.
                horizontalAngle = shootAngleHoriz;
            }
            else
            {
                shootAngleHoriz = horizontalAngle;
                shootAngle = angle * anglePositionAmplitude;
            }
            currenDart.transform.localRotation = Quaternion.Euler(-shootAngle, shootAngleHoriz, 0);

            GameObject ball;

            // The pool never holds more than one marker: one is created only while the pool is
            // empty, and ballPool[0] is reused after that.
            if (ballPool.Count == 0)
            {
                ball = Instantiate(markBallPrefab, transform);
                ballPool.Add(ball);
            }
            else
            {
                ball = ballPool[0];
            }

            float shootDirectionX = -shootAngle * Mathf.Deg2Rad;
            float shootDirectionZ = shootAngleHoriz * Mathf.Deg2Rad;


            // Forward distance to the marker plane, stretched by 1/cos of the horizontal angle to
            // follow the angled path.
            float zDistance = Mathf.Abs(startOffset - currenDart.transform.localPosition.z) / Mathf.Cos(shootDirectionZ);

            float totalSpeed = startingForceSpeed * forceMagnitude;


            float time = (zDistance / totalSpeed) / Mathf.Cos(shootDirectionX);


            // Height estimate: launch height, plus the vertical part of the launch speed times
            // time, plus half gravity times time squared.
            float yDistance = currenDart.transform.localPosition.y - (totalSpeed * Mathf.Sin(shootDirectionX) * time) + (0.5f * Physics.gravity.y * (time * time));

            // Keeps the marker from going lower than -0.65 in local space.
            if (yDistance < -0.65f)
            {
                yDistance = -0.65f;
            }
            ball.transform.localPosition = new Vector3(zDistance * Mathf.Sin(shootDirectionZ), yDistance, startOffset);
        }
        else if (currentStage == DartGameStage.Flying)
        {
            if (!hasHit)
            {
                // Points the dart along its movement over the last frame. This is skipped when it
                // did not move, because a zero vector gives LookRotation no direction.
                Vector3 deltaPos = (currenDart.transform.localPosition - previousPos);
                if (deltaPos.sqrMagnitude > 0)
                    currenDart.transform.localRotation = Quaternion.LookRotation(deltaPos);

                // A hit is also declared when the dart drops below -0.8; previousPos keeps the
                // last position before the hit frame.
                if (currenDart.transform.localPosition.y < -0.8f || currenDart.transform.localPosition.z > wallPosition)
                {
                    hasHit = true;
                }
                else
                {
                    previousPos = currenDart.transform.localPosition;
                }
            }
            if (hasHit)
            {
                if (!audioDartHitPlayed)
                    soundManager.playSound("darthit");

                soundManager.stopSound("swosh");
                // Freezes the dart in place so physics no longer moves it.
                currenDart.GetComponent<Rigidbody>().isKinematic = true;
                currenDart.GetComponent<Rigidbody>().velocity = Vector3.zero;
                currenDart.GetComponent<Collider>().enabled = false;
                audioDartHitPlayed = true;
                // Fraction of the last step at which z reaches the wall: previous z -0.25, current
                // z -0.15 and wall -0.18 give t = 0.07 / 0.10 = 0.7, so the Lerp puts z at -0.18.
                float t = (wallPosition - previousPos.z) / (currenDart.transform.localPosition.z - previousPos.z);
                currenDart.transform.localPosition = Vector3.Lerp(previousPos, currenDart.transform.localPosition, t);
                // Scoring waits until Interact is not in the Started phase; until then this block
                // runs every frame, and audioDartHitPlayed stops the hit sound from repeating.
                if (InputManager.inputs.MinigameDarts.Interact.phase != InputActionPhase.Started)
                {
                    waitingForDart = true;
                    audioDartHitPlayed = false;
                    StartCoroutine(cCountDiana());
                }
            }
        }

    }

    System.Collections.IEnumerator cCountDiana()
    {
        int _score = 0;
        string _text = "";

        yield return MelroTia.Yielder.Seconds(0.1f, "Darts");

        // Only x and y count: the distance from the local origin in the wall plane.
        Vector2 diana = new Vector2(currenDart.transform.localPosition.x, currenDart.transform.localPosition.y);
        // Example: a dart at (0.03, 0.04) has magnitude 0.05, which is above 0.045 and at most
        // 0.1, so it scores halfDianaScore.
        if (diana.magnitude <= dianaRadius)
        {
            dianas++;
            _score = dianaScore;
            _text = "_ui_dirts_perfect";
        }
        else if (diana.magnitude <= halfDianaRadius)
        {
            _score = halfDianaScore;
            _text = "_ui_dirts_great";
        }
        else if (diana.magnitude <= fullDianaRadius)
        {
            _score = fullDianaScore;
            _text = "_ui_dirts_good";
        }

        // A dart outside fullDianaRadius reaches this point with 0 points and an empty text.
        uiminigame.ShowScore(_score, _text);
        currentScore += _score;
        Debug.Log(currentScore);
        // Spawns the next dart or ends the round. waitingForDart is cleared afterwards so Update
        // resumes, while hasFinished keeps Update stopped after the round ends.
        PrepareNewDart();
        waitingForDart = false;
    }

    private void Shoot()
    {
        ballPool.ForEach(o =>
        {
            o.SetActive(false);
        });

        currentStage = DartGameStage.Flying;
        currenDart.GetComponent<Rigidbody>().isKinematic = false;
        // The impulse follows the aimed forward direction with the same speed product that the
        // landing estimate uses.
        currenDart.GetComponent<Rigidbody>().AddForce(currenDart.transform.forward * startingForceSpeed * forceMagnitude, ForceMode.Impulse);
        hasHit = false;
        // Starting point for the flight rotation and the wall interpolation in Update.
        previousPos = currenDart.transform.localPosition;

        soundManager.playSound("swosh");
    }
    void OnTriggerEnter(Collider other)
    {
        // A trigger contact during flight also counts as a hit, besides the position checks in
        // Update.
        if (currentStage == DartGameStage.Flying)
        {
            hasHit = true;
        }
    }
}
