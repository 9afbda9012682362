/*
 * Flies an enemy ship toward a point offset by randomVector from the player's ship model, then
 * keeps it hovering and banking there. For the first catchTime seconds Update moves it along
 * flyCurve from its start position. After that it eases toward the offset point at a speed that
 * grows with distance. The SetTarget coroutine picks the first offset, waits catchTime, calls
 * StartShoot, then picks a new offset every maneuverTime ±25% while main stays active.
 */
using UnityEngine;
using System.Collections;

public abstract class AbstractEnemyClass : MonoBehaviour
{
    public Transform main;
    protected Transform target;

    public EnemyScript hpScript;

    private Vector3 randomVector;

    public AnimationCurve flyCurve;

    public float maneuverSpeed;

    public float catchTime = 10;
    public float maneuverTime = 4f;
    public float minManeuverSpeed = 0.1f;
    public float maxManeuverSpeed = 2f;
    public float randomDistance = 3f;
    public float distanceToTarget = 25f;

    private float timer;

    private Vector3 startPos;

    private float distance;


    private Vector3 startRot;
    private Vector3 addRot;
    
    private float angle;
    private float oldAngle;

    private float nextManeuverDelay;

    public float shootPeriod = 0.5f;

    public float shootDistance = 500f;

    public float projectileFlyTime = 0.5f;
    public int projectileDamage = 1;

    public Transform barrelPoint;

    public float visualRotAngle = 45f;

    //флаг для определения того, что нужно следить за отдельно взятым объектом
    public bool individualObj;

    public bool _isCanShoot;
    /// <summary>
    /// Without individualObj the value comes from GameController.isEnemyCanShoot and assignments
    /// are dropped; with it, the per-object _isCanShoot field is used, and isCanFly below works the
    /// same way.
    /// </summary>
    public bool isCanShoot
    {
        get
        {
            return individualObj ? _isCanShoot : GameController.isEnemyCanShoot;
        }
        set
        {
            if(individualObj)
                _isCanShoot = value;
        }
    }
    public bool _isCanFly;
    public bool isCanFly
    {
        get
        {
            return individualObj ? _isCanFly : GameController.isEnemyCanFly;
        }
        set
        {
            if (individualObj)
                _isCanFly = value;
        }
    }

    protected virtual void Start()
    {
        target = FindObjectOfType<MoveShip>().shipModel;
        StartCoroutine(SetTarget());

        timer = 0;
        startPos = main.position;
        startRot = main.eulerAngles;

        hpScript = GetComponent<EnemyScript>();
    }

    protected virtual void Update()
    {
        if (isCanFly)
        {
            //полет на первоначальный рубеж атаки. спустя catchTime начинает работать процедура поиска if()
            if (timer <= catchTime && catchTime != 0)
            {
                timer += Time.deltaTime;
                // Blends start and goal by the curve value c = flyCurve(timer/catchTime): c = 0
                // keeps startPos and c = 1 reaches target plus randomVector; a catchTime of 0 goes
                // to the other branch, so the division is never by zero.
                main.position = startPos * (1 - flyCurve.Evaluate(timer / catchTime)) + (target.position + randomVector) * flyCurve.Evaluate(timer / catchTime);
            }
            else
            {
                //действия корабля после достижения нужного расстояния
                distance = Vector3.Distance(main.position, target.position);
                // Speed rises with distance beyond distanceToTarget: with 25, a distance of 25
                // gives minimum speed and 100 gives (100-25)/75 = 1, the maximum; Lerp clamps, so
                // anything closer stays at minimum.
                maneuverSpeed = Mathf.Lerp(minManeuverSpeed, maxManeuverSpeed, (distance - distanceToTarget) / (3 * distanceToTarget));
                main.position = Vector3.Lerp(main.position, target.position + randomVector, maneuverSpeed * Time.deltaTime);
            }

            //поворот, изображающий движение маневрами
            angle = -Mathf.Clamp(5 * (target.position.x + randomVector.x - main.position.x), -visualRotAngle, visualRotAngle);
            // eulerAngles.z is 0 to 360; mapping 350 to -10 lets the Lerp move toward the clamped
            // bank angle the short way.
            oldAngle = main.eulerAngles.z > 180
                       ? main.eulerAngles.z - 360
                       : main.eulerAngles.z;
            addRot.z = Mathf.Lerp(oldAngle, angle, Time.deltaTime);
            // Rotation is rebuilt from the start rotation every frame, so only the z roll changes.
            main.eulerAngles = startRot + addRot;
        }
    }

    //метод для регулярного меняния маневренного отклонения
    IEnumerator SetTarget()
    {
        //выбор первого случайного расположения
        randomVector = new Vector3(Random.Range(-randomDistance, randomDistance), Random.Range(0f, randomDistance), distanceToTarget + Random.Range(0f, randomDistance));

        //waiting catch time
        yield return new WaitForSeconds(catchTime);

        //запуск стрельбы объекта
        StartShoot();

        //выбор случайного отклонения от цели, через каждый отрезок времени
        while (main.gameObject.activeSelf)
        {
            //если первоначальный рубеж уже достигнут
            if (timer >= catchTime)
            {
                //генерация случайного положения нового маневрового положения в окресностях текущего местоположения
                float xRand = (main.position.x + Random.Range(-randomDistance, randomDistance));
                float yRand = (main.position.y + Random.Range(-randomDistance, randomDistance));

                // Made relative to the target because randomVector is later added to
                // target.position.
                xRand -= target.position.x;
                yRand -= target.position.y;

                //ограничения на разброс
                xRand = Mathf.Clamp(xRand, -randomDistance, randomDistance);
                // The vertical offset may drop only a quarter of randomDistance below the target
                // but rise the full amount.
                yRand = Mathf.Clamp(yRand, -randomDistance / 4, randomDistance);
                
                randomVector = new Vector3(xRand, yRand, distanceToTarget + Random.Range(0f, randomDistance));
            }

            // Delay jitters by up to a quarter: a maneuverTime of 4 gives 3 to 5 seconds.
            nextManeuverDelay = maneuverTime + Random.Range(-maneuverTime / 4, maneuverTime / 4);
            yield return new WaitForSeconds(nextManeuverDelay);
        }
    }

    //метод проигрывания анимации стрельбы - реализован в классах-наследниках
    protected virtual void StartShoot() { }
}
