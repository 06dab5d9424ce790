/*
 * Makes an opponent car fly when it enters a trigger tagged FlyOpponent, FlyOpponent1 or
 * FlyOpponent2. CarFly hands the car from its controllers to this script, and the trigger's
 * rotation and a random duration are applied. While fly is set, Update starts EnemyDown once,
 * moves the car forward, and lifts it until flg1 turns true, then lowers it. EnemyDown times both
 * phases, then gives control back to gravity and the two controller components. FanClose can end
 * the flight early when the car touches Ground.
 */
using System.Collections;
using UnityEngine;

public class FlyOpponent : MonoBehaviour
{
    public Transform TempCar;
    public float speed = 1.0f;
    public Transform RayObject;
    public float speedUp;
    private float startTime;
    private float journeyLength;
    private float distCovered;
    private float fracJourney;
    private float tempHight;
    public bool fly;
    private Vector3 getHit;
    private float assignTime;
    public float chngPvt;
    public float length;
    private RaycastHit hit1;
    private Vector3 initialPosition;
    private float Distance;
    public bool flg = false;
    public bool flg1 = false;

    void Start()
    {
        // The integer overload of Random.Range excludes the upper bound, so assignTime is 4, 5 or
        // 6 seconds; the trigger tags below replace it.
        assignTime = UnityEngine.Random.Range(4, 7);
        startTime = Time.time;
        length = 0;
        fly = false;
        // Overrides any inspector value with the first child, which supplies the ray origin and
        // direction below.
        RayObject = transform.GetChild(0);
    }

    void Update()
    {
        Vector3 fwd = RayObject.TransformDirection(Vector3.forward);
        Debug.DrawRay(RayObject.position + RayObject.forward * chngPvt, fwd * length, Color.red);

        if (Physics.Raycast(RayObject.position + RayObject.up * chngPvt, fwd * length, out hit1)){
            Debug.Log("CHK  " + hit1.collider.name);

            if (hit1.collider.tag == "FlyOpponent")
            {
                if (hit1.collider.gameObject.layer == LayerMask.NameToLayer("IgnoreCollision"))
                {
                }
            }
        }

        distCovered = (Time.time - startTime) * speed;
        fracJourney = distCovered / journeyLength;

        if (fly && TempCar != null)
        {

            if (!flg)
            {
                // EnemyDown sets flg before its first yield, so only one coroutine is started per
                // flight.
                StartCoroutine(EnemyDown());
            }

            transform.Translate(Vector3.forward * speedUp * Time.deltaTime);

            if (!flg1)
            {

                // Climbs a fixed 0.04 units each frame while flg1 is false, about 2.4 units per
                // second at 60 frames per second.
                TempCar.transform.position = new Vector3(TempCar.transform.position.x, TempCar.transform.position.y + .04f, TempCar.transform.position.z);

            }
            else if (flg1)
            {
                TempCar.transform.position = new Vector3(TempCar.transform.position.x, TempCar.transform.position.y - .045f, TempCar.transform.position.z);
            }
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "FlyOpponent")
        {
            CarFly();

            transform.rotation = col.gameObject.transform.rotation;
            assignTime = UnityEngine.Random.Range(4, 7);
        }

        if (col.gameObject.tag == "FlyOpponent1")
        {
            CarFly();
            transform.rotation = col.gameObject.transform.rotation;
            assignTime = UnityEngine.Random.Range(2, 4);
        }

        if (col.gameObject.tag == "FlyOpponent2")
        {
            CarFly();
            transform.rotation = col.gameObject.transform.rotation;
            assignTime = UnityEngine.Random.Range(3, 5);
        }
    }

    void CarFly()
    {
        fly = true;
        // TempCar points at this object's own transform, so Update moves the opponent itself.
        TempCar = transform;
        GetComponent<Car_Controller>().enabled = false;
        GetComponent<Rigidbody>().useGravity = false;
        // Kinematic with no gravity lets Update set the position directly without the physics
        // engine moving the body.
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<OpponentControl>().enabled = false;
    }

    IEnumerator EnemyDown()
    {
        flg = true;
        gameObject.transform.FindChild("Wings").gameObject.GetComponent<Animator>().Play("FanOpening");
        yield return new WaitForSeconds(assignTime);
        flg1 = true;
        // The descent lasts 1.5 seconds less than the climb; with assignTime 3 the car rises for 3
        // s, then sinks for 1.5 s.
        yield return new WaitForSeconds(assignTime - 1.5f);
        fly = false;
        flg1 = false;
        flg = false;
        gameObject.transform.FindChild("Wings").gameObject.GetComponent<Animator>().Play("FanClose");
        TempCar.gameObject.GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Car_Controller>().enabled = true;
        GetComponent<OpponentControl>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        TempCar.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }
}
