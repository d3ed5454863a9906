/*
 * Drives the player's character each frame: it turns it toward the joystick direction and moves it
 * forward at a speed set by the chosen character's stats, boosts and timed bonuses. It also keeps
 * the main camera on the character. StartPers must run first, since it caches the camera, the
 * UnitPicsCont and the sprite child that PersUpdate and the sound methods use. PersUpdate also
 * tilts the sprite for drift and swaps sprites, lights and the turning sound. It moves the tiled
 * background in steps, calls ChangeBlockPics to re-roll traps, and re-enables objects in
 * blockOffList once they leave the view. Public flags such as targetAccel, targetBRSpeed and
 * useShield are read each frame and reset when their timers run out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersController : MonoBehaviour
{
    [HeaderAttribute("Параметры для смены баланса игры:")]
    [SpaceAttribute]
    [TooltipAttribute("Хар-ки персонажей")]
    public PersTypesProps persTypesProps;
    [TooltipAttribute("Угол отклонения персонажа при заносе. Если 0 то заносить персонажа не будет, Если 1, то картинка персонажа будет стремиться к положению джойстика. Это значение от текущего поворота объекта, до нужного доворота")]
    [Range(0, 1)]
    public float persDriftRange;
    [TooltipAttribute("Скорость поворота картинки персонажа. Этот параметр не влияет на радиус поворота объекта. Чем больше значение тем быстрее картинка повернется к значению persDriftRange")]
    public float persDriftAngleSpeed;
    [TooltipAttribute("Коэфициент при усорении.")]
    public float persAccelCoef;
    [TooltipAttribute("Время действия ускорения")]
    public float persAccelTime;
    [TooltipAttribute("На сколько изменится угол поворота объекта, во время действия этого бонуса")]
    public float bonusRotationSpeed;
    [TooltipAttribute("Время действия бонуса увеличивающего маневренность")]
    public float bonusRotationSpeedTime;
    [TooltipAttribute("Время действия невидимости")]
    public float shieldTime;
    [TooltipAttribute("Это коэффициент для расчета параметра скорости в магазине. Если скорость первого персонажа 500, скорость второго персонажа 510. то разница в скоростях = 10. 10/persSpeedShopGameCoef = 1. Это значение запишется в магазине в графе скорости второго персонажа")]
    public float persSpeedShopGameCoef;
    [TooltipAttribute("Коэффициент расчета параметра маневренности в магазине")]
    public float persRotatShopgameCoef;
    [TooltipAttribute("При каком угле поворота включается картинка поворота")]
    public float persChangePicAngle;
    [TooltipAttribute("масштаб перса")]
    public float persScale;
    [TooltipAttribute("Сколько добавится времени при сборе бонуса времени")]
    public float timeBonus;
    [Space]

    [HeaderAttribute("Параметры не влияющие на баланс игры:")]
    public GameObject joystick;
    public GameObject fon;
    public GameObject pers;
    public GameObject oldPers;
    /// <summary>
    /// Speed multiplier actually applied to movement; PersUpdate eases it toward targetAccel at 10
    /// per second.
    /// </summary>
    public float currentAccel;
    public float accelTimer;
    public float bonusRotationTimer;
    /// <summary>
    /// Extra rotation lerp rate, added while above 0; PersUpdate clears it after
    /// bonusRotationSpeedTime seconds.
    /// </summary>
    public float targetBRSpeed;
    /// <summary>
    /// Public request for the translucent state; PersUpdate clears it after shieldTime seconds.
    /// </summary>
    public bool useShield;
    public float shildTimer;
    public GameObject persPic;
    public Vector2 fonPicSize;
    public int onFonNum;
    public float curWeaponNum;
    /// <summary>
    /// Last applied value of useShield, so EnableShield runs only when the two differ.
    /// </summary>
    bool shieldUsed;
    Camera cam;
    Vector2 curMoveVector;
    float tan;
    float angle;
    float targetAngle;
    float deltaAngle;
    float targetPicAngle;
    int uI;
    /// <summary>
    /// Sprite index shown now (curPic) and wanted this frame (tarPic): 0 for straight, 1 or 2 for
    /// drift past persChangePicAngle on either side.
    /// </summary>
    int curPic;
    int tarPic;
    UnitPicsCont upc;
    //параметры для звука
    bool soundsOn;
    /// <summary>
    /// Background tile step currently applied on each axis; it is compared with fonMoveCoef so the
    /// background moves and traps re-roll only when the step changes.
    /// </summary>
    Vector2 curFonPosCoef = new Vector2(0, 0);
    Vector2 fonMoveCoef = new Vector2(0, 0);
    /// <summary>
    /// Which of the two sounds PauseSounds paused, so only those are resumed.
    /// </summary>
    bool[] sndPause = new bool[2];
    float realSpeedCoef;
    float realManevrCoef;
    /// <summary>
    /// Speed multiplier to reach; a value above 1 counts as a boost and falls back to 1 after
    /// persAccelTime seconds.
    /// </summary>
    public float targetAccel = 1f;
    /// <summary>
    /// Inactive objects waiting to be re-enabled; PersUpdate turns each one on and drops it once it
    /// lies outside the camera area plus a 50-unit margin.
    /// </summary>
    public List<GameObject> blockOffList = new List<GameObject>();
    float waitAfterDeath;
    public bool death = false;

    [System.Serializable]
    public struct PersParams
    {
        [TooltipAttribute("Скорость персонажа")]
        public float persBaseSpeed;
        [TooltipAttribute("скорость поворота персонажа")]
        public float persRotationSpeed;
        [TooltipAttribute("Стоимость персонажа")]
        public int persCost;
    }
    [System.Serializable]
    public struct PersTypesProps
    {
        public PersParams[] persParams;
    }
    /// <summary>
    /// Binds a character object and resets all per-run state. On a repeat call the previous object
    /// is kept as oldPers, so PersUpdate can trail it and later destroy it. Only the call made
    /// while pers is null caches Camera.main, so that call must come first.
    /// </summary>
    public void StartPers(GameObject p)
    {
        if (pers != null)
        {
            oldPers = pers;
            pers = p;
        }
        else
        {
            cam = Camera.main;
            pers = p;
        }
        pers.transform.localScale = new Vector3(persScale, persScale, persScale);
        upc = pers.GetComponent<UnitPicsCont>();
        upc.topColor = cam.GetComponent<GameControll>().topColor;
        upc.backColor = cam.GetComponent<GameControll>().backColor;
        upc.backColorBreak = cam.GetComponent<GameControll>().backColorBreak;
        upc.StartChangeColors();
        persPic = pers.transform.GetChild(0).gameObject;
        fonPicSize = new Vector2(2999f, 2999f);
        targetAngle = 0;
        currentAccel = 1;
        accelTimer = 0;
        bonusRotationTimer = 0;
        targetBRSpeed = 0f;
        targetAccel = 1;
        useShield = false;
        shildTimer = 0;
        tarPic = 0;
        waitAfterDeath = 1f;
        death = false;
        curWeaponNum = GD.thorns;
        // A stored coefficient of 0 or less, such as the 0 PlayerPrefs returns for a missing key,
        // falls back to 1 so speed and turning are not zeroed.
        if (GD.realSpeedCoef > 0)
        {
            realSpeedCoef = GD.realSpeedCoef;
        }
        else
        {
            realSpeedCoef = 1;
        }
        if (GD.realManevrCoef > 0)
        {
            realManevrCoef = GD.realManevrCoef;
        }
        else
        {
            realManevrCoef = 1;
        }
        // If the joystick still holds its temp event, passes it to OnPointerUp before play starts.
        if (joystick.GetComponent<CnControls.SimpleJoystick>().temp != null)
        {
            joystick.GetComponent<CnControls.SimpleJoystick>().OnPointerUp(joystick.GetComponent<CnControls.SimpleJoystick>().temp);
        }
    }
    /// <summary>
    /// With st true and sounds enabled, pauses whichever of the two sounds is playing and flags it.
    /// Otherwise it replays only the flagged sounds, and only while GD.sndOn is 1; when that check
    /// fails the flags stay set for a later call.
    /// </summary>
    public void PauseSounds(bool st)
    {
        if (st && soundsOn)
        {
            if (upc.sounds[0].isPlaying)
            {
                upc.sounds[0].Pause();
                sndPause[0] = true;
            }
            if (upc.sounds[1].isPlaying)
            {
                upc.sounds[1].Pause();
                sndPause[1] = true;
            }
        }
        else
        {
            if (soundsOn && GD.sndOn == 1)
            {
                if (sndPause[0])
                {
                    upc.sounds[0].Play();
                    sndPause[0] = false;
                }
                if (sndPause[1])
                {
                    upc.sounds[1].Play();
                    sndPause[1] = false;
                }
            }
        }
    }
    /// <summary>
    /// Swaps in new clips and volumes. Sound 0 starts at once if GD.sndOn is 1, and sound 1 stays
    /// stopped until PersUpdate shows a turning sprite. Clears the pause flags and sets soundsOn,
    /// which the other sound methods check. Fetches upc itself if StartPers has not set it.
    /// </summary>
    public void ReloadSounds(AudioClip s1, float v1, AudioClip s2, float v2)
    {
        if (upc == null)
        {
            upc = pers.GetComponent<UnitPicsCont>();
        }
        upc.sounds[0].clip = s1;
        upc.sounds[0].volume = v1;
        if (GD.sndOn == 1)
        {
            upc.sounds[0].Play();
        }
        upc.sounds[1].clip = s2;
        upc.sounds[1].volume = v2;
        upc.sounds[1].Stop();
        sndPause[0] = false;
        sndPause[1] = false;
        soundsOn = true;
    }
    /// <summary>
    /// Stops both sounds and clears soundsOn, so PauseSounds and the turning sound in PersUpdate do
    /// nothing until ReloadSounds runs again.
    /// </summary>
    public void StopSounds()
    {
        upc.sounds[0].Stop();
        upc.sounds[1].Stop();
        soundsOn = false;
    }
    /// <summary>
    /// Per-frame step. gameStart gates joystick steering and sprite drift, while timers, movement,
    /// camera follow and background paging run either way. Once death is set, only a one-second
    /// countdown (reset by StartPers) runs, and then the character object is deactivated.
    /// </summary>
    public void PersUpdate(bool gameStart)
    {
        if (!death)
        {
            if (gameStart)
            {
                // Reads the stick only when SimpleJoystick reports changeAngle; otherwise the last
                // targetAngle is kept.
                if (joystick.GetComponent<CnControls.SimpleJoystick>().changeAngle)
                {
                    if (CnControls.CnInputManager.GetAxis("Horizontal") != 0)
                    {
                        // The arctangent of Vertical/Horizontal is scaled to degrees and offset by
                        // 270 or 90 by the sign of Horizontal, so that 0 degrees means up.
                        // Example: full right (Horizontal 1, Vertical 0) gives 0 + 270 = 270, and
                        // at z 270 the move vector is (1, 0).
                        tan = CnControls.CnInputManager.GetAxis("Vertical") / CnControls.CnInputManager.GetAxis("Horizontal");
                        angle = 57.29578F * Mathf.Atan(tan);

                        if (CnControls.CnInputManager.GetAxis("Horizontal") > 0)
                        {
                            targetAngle = angle + 270;
                        }
                        else
                        {
                            targetAngle = angle + 90;
                        }
                    }
                    else
                    {
                        // With Horizontal at 0, the heading is 360 (same as 0, up) for up or no
                        // input, and 180 for down.
                        if (CnControls.CnInputManager.GetAxis("Vertical") >= 0)
                        {
                            targetAngle = 360;
                        }
                        else
                        {
                            targetAngle = 180;
                        }
                    }
                }
            }
            // The rotation bonus lasts while targetBRSpeed is positive; the timer restarts from 0
            // for the next bonus.
            if (targetBRSpeed > 0)
            {
                bonusRotationTimer += Time.deltaTime;
                if (bonusRotationTimer >= bonusRotationSpeedTime)
                {
                    targetBRSpeed = 0;
                    bonusRotationTimer = 0;
                }
            }
            // A boost lasts persAccelTime seconds from when targetAccel went above 1; then
            // targetAccel returns to 1 and currentAccel eases down.
            if (targetAccel > 1)
            {
                accelTimer += Time.deltaTime;
                if (accelTimer >= persAccelTime)
                {
                    accelTimer = 0;
                    targetAccel = 1;
                }
            }
            // Eases currentAccel toward targetAccel by 10 per second and clamps at the target.
            // Example: from 1 to 2 at 0.02 s per frame takes 5 frames.
            if (currentAccel > targetAccel)
            {
                currentAccel -= 10f * Time.deltaTime;
                if (currentAccel < targetAccel)
                {
                    currentAccel = targetAccel;
                }
            }
            if (currentAccel < targetAccel)
            {
                currentAccel += 10f * Time.deltaTime;
                if (currentAccel > targetAccel)
                {
                    currentAccel = targetAccel;
                }
            }
            // The shield timer runs while useShield is set and clears it after shieldTime seconds;
            // the block below then applies the change once.
            if (useShield)
            {
                shildTimer += Time.deltaTime;
                if (shildTimer >= shieldTime)
                {
                    shildTimer = 0;
                    useShield = false;
                }
            }
            //включаем и выключаем состояние невидимки если это необходимо
            if (useShield && !shieldUsed)
            {
                shieldUsed = true;
                EnableShield();
            }
            else
            {
                if (!useShield && shieldUsed)
                {
                    shieldUsed = false;
                    EnableShield();
                }
            }
            // LerpAngle takes the shorter way round, using a fraction per frame of
            // (persRotationSpeed times realManevrCoef, plus targetBRSpeed) times deltaTime. The
            // stats come from persParams at index GD.curPers.
            pers.transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(pers.transform.eulerAngles.z, targetAngle, ((persTypesProps.persParams[GD.curPers].persRotationSpeed * realManevrCoef) + targetBRSpeed) * Time.deltaTime));
            // Heading as a unit vector with 0 degrees pointing up: z 0 gives (0, 1), and z 90
            // gives (-1, 0).
            curMoveVector = new Vector2(-Mathf.Sin(Mathf.Deg2Rad * pers.transform.eulerAngles.z), Mathf.Cos(Mathf.Deg2Rad * pers.transform.eulerAngles.z));
            // Moves along that heading at persBaseSpeed times realSpeedCoef times currentAccel
            // units per second.
            pers.transform.position = new Vector2(pers.transform.position.x + (curMoveVector.x * persTypesProps.persParams[GD.curPers].persBaseSpeed * realSpeedCoef * Time.deltaTime * currentAccel), pers.transform.position.y + (curMoveVector.y * persTypesProps.persParams[GD.curPers].persBaseSpeed * realSpeedCoef * Time.deltaTime * currentAccel));
            // The previous character keeps its x but follows the new one's y. It is destroyed once
            // the camera is GD.scW or more to its right.
            if (oldPers != null)
            {
                oldPers.transform.position = new Vector2(oldPers.transform.position.x, pers.transform.position.y);
                if (cam.transform.position.x - oldPers.transform.position.x >= GD.scW)
                {
                    Destroy(oldPers);
                    oldPers = null;
                }
            }

            cam.transform.position = new Vector3(pers.transform.position.x, pers.transform.position.y, cam.transform.position.z);
            if (gameStart)
            {
                // Signed difference between actual and target heading, wrapped into -180..180.
                // Example: z 350 and target 10 give 340, wrapped to -20, so targetPicAngle becomes
                // 20 times persDriftRange.
                deltaAngle = pers.transform.eulerAngles.z - targetAngle;
                if (deltaAngle < -180)
                {
                    deltaAngle += 360F;
                }
                else
                {
                    if (deltaAngle > 180)
                    {
                        deltaAngle -= 360F;
                    }
                }
                targetPicAngle = -deltaAngle * persDriftRange;
                persPic.transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(persPic.transform.eulerAngles.z, pers.transform.eulerAngles.z + targetPicAngle, persDriftAngleSpeed * Time.deltaTime));
            }
            // Uses the last targetPicAngle, which only changes while gameStart is true. A value at
            // or past +persChangePicAngle picks sprite 1 and at or past the negative picks 2, both
            // with the red light colour; anything else picks sprite 0 with white.
            if (targetPicAngle >= persChangePicAngle)
            {
                tarPic = 1;
                pers.GetComponent<UnitPicsCont>().ChangeColorLight("red");
            }
            else
            {
                if (targetPicAngle <= -persChangePicAngle)
                {
                    tarPic = 2;
                    pers.GetComponent<UnitPicsCont>().ChangeColorLight("red");
                }
                else
                {
                    tarPic = 0;
                    pers.GetComponent<UnitPicsCont>().ChangeColorLight("white");
                }
            }
            // Sprite, lights and turning sound change only when the chosen index changes. Sound 1
            // starts when entering a turning sprite if it is not already playing; otherwise a
            // playing sound 1 is stopped.
            if (curPic != tarPic)
            {
                curPic = tarPic;
                pers.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = pers.GetComponent<UnitPicsCont>().unitPics[curPic];
                pers.GetComponent<UnitPicsCont>().unitLights[0].SetActive(false);
                pers.GetComponent<UnitPicsCont>().unitLights[1].SetActive(false);
                pers.GetComponent<UnitPicsCont>().unitLights[2].SetActive(false);
                pers.GetComponent<UnitPicsCont>().unitLights[tarPic].SetActive(true);
                if (tarPic != 0 && soundsOn && !upc.sounds[1].isPlaying && GD.sndOn == 1)
                {
                    upc.sounds[1].Play();
                }
                else
                {
                    if (soundsOn && upc.sounds[1].isPlaying)
                    {
                        upc.sounds[1].Stop();
                    }
                }
            }
            // Background tile step on x is ceil((camera x - GD.sW/2) / 2999) - 1. Example: camera
            // x 4000 and GD.sW 1000 give ceil(1.17) - 1 = 1, so fon moves to x 2999. Any step
            // change also re-rolls traps not near the camera.
            fonMoveCoef.x = Mathf.Ceil((cam.transform.position.x - GD.sW / 2) / fonPicSize.x) - 1;
            if (fonMoveCoef.x != curFonPosCoef.x)
            {
                curFonPosCoef.x = fonMoveCoef.x;
                fon.transform.position = new Vector2(fonPicSize.x * curFonPosCoef.x, fon.transform.position.y);
                ChangeBlockPics(false, false);
            }
            // Same stepping on y, using GD.sH.
            fonMoveCoef.y = Mathf.Ceil((cam.transform.position.y - GD.sH / 2) / fonPicSize.y) - 1;
            if (fonMoveCoef.y != curFonPosCoef.y)
            {
                curFonPosCoef.y = fonMoveCoef.y;
                fon.transform.position = new Vector2(fon.transform.position.x, fonPicSize.y * curFonPosCoef.y);
                ChangeBlockPics(false, false);
            }
            // An object stays listed while it lies inside the camera area (GD.scW by GD.scH)
            // widened by 50 units on each side. Otherwise it is activated and removed, and uI
            // steps back so the next entry is not skipped.
            for (uI = 0; uI < blockOffList.Count; uI++)
            {
                if (!(blockOffList[uI].transform.position.x + 50f < cam.transform.position.x - GD.scW / 2))
                {
                    if (!(blockOffList[uI].transform.position.x - 50f > cam.transform.position.x + GD.scW / 2))
                    {
                        if (!(blockOffList[uI].transform.position.y + 50f < cam.transform.position.y - GD.scH / 2))
                        {
                            if (!(blockOffList[uI].transform.position.y - 50f > cam.transform.position.y + GD.scH / 2))
                            {
                                continue;
                            }
                        }
                    }
                }
                blockOffList[uI].SetActive(true);
                blockOffList.RemoveAt(uI);
                uI--;
            }
        }
        else
        {
            if (waitAfterDeath>0)
            {
                waitAfterDeath -= Time.deltaTime;
                if (waitAfterDeath <= 0)
                {
                    pers.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Applies shieldUsed to the sprite child: white at half alpha while set, and opaque white
    /// otherwise. Either way it replaces any other tint on that renderer.
    /// </summary>
    void EnableShield()
    {
        Color new_color = Color.white;
        if (shieldUsed)
        {
            new_color.a = 0.5f;
            pers.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new_color;
        }
        else
        {
            pers.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new_color;
        }
    }
    /// <summary>
    /// Re-rolls trap slots on the first four children of fon, which are treated as copies of one
    /// another by child index. Slot 0 is skipped, and the slot count comes from the first child. A
    /// slot is re-rolled when no copy lies within GD.scH + 100 of the camera, or always when
    /// totalChange is set, so slots near the camera keep their trap.
    /// </summary>
    public void ChangeBlockPics(bool totalChange = false, bool connectT = false)
    {
        int uI;
        int num;
        Transform parenObj;
        Transform curObj;
        bool someActive = false;
        int trapsLength = Camera.main.GetComponent<GameControll>().trapProps.Length;
        for (uI = 1; uI < fon.transform.GetChild(0).childCount; uI++)
        {
            someActive = false;
            if (!totalChange)
            {
                for (num = 0; num < 4; num++)
                {
                    parenObj = fon.transform.GetChild(num);
                    curObj = parenObj.GetChild(uI);
                    if (Vector2.Distance(curObj.position, cam.transform.position) <= GD.scH+100)
                    {
                        someActive = true;
                        continue;
                    }
                }
            }
            if (!someActive || totalChange)
            {
                // One random trap type from 0 to trapsLength - 1 is applied to all four copies of
                // the slot. The sprite, trap data and scale come from GameControll.trapProps, and
                // TrapScr.num stores the slot index.
                int ra = Random.Range(0, trapsLength);
                for (num = 0; num < 4; num++)
                {
                    parenObj = fon.transform.GetChild(num);
                    curObj = parenObj.GetChild(uI);
                    curObj.GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<GameControll>().trapProps[ra].normalPic;
                    curObj.GetComponent<TrapScr>().num = uI;
                    curObj.GetComponent<TrapScr>().ReloadTrap(ra, Camera.main.GetComponent<GameControll>().trapProps[ra].canDamage, Camera.main.GetComponent<GameControll>().trapProps[ra].destroyPic, Camera.main.GetComponent<GameControll>().trapProps[ra].canDamageAfterDestroy, Camera.main.GetComponent<GameControll>().trapProps[ra].scalePics);
                    curObj.transform.localScale = new Vector3(Camera.main.GetComponent<GameControll>().trapProps[ra].scalePics, Camera.main.GetComponent<GameControll>().trapProps[ra].scalePics, Camera.main.GetComponent<GameControll>().trapProps[ra].scalePics);
                }
            }
        }
    }
    /// <summary>
    /// Calls DestroyTrap on slot num in each of the four fon children, so every copy of that slot
    /// changes together; num matches the index ChangeBlockPics stores in TrapScr.num.
    /// </summary>
    public void DestroyTrapNum(int num)
    {
        for (int uI = 0; uI < 4; uI++)
        {
            Transform parenObj = fon.transform.GetChild(uI);
            Transform curObj = parenObj.GetChild(num);
            curObj.GetComponent<TrapScr>().DestroyTrap();
        }
    }
}
