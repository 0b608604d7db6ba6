/*
 * Copies Inspector-assigned scene references into static fields in Awake, so other scripts such as
 * FinishPointTrigger and AIexplosion can reach the level manager, cars, cameras, controls, giant
 * balls and blast sound without holding their own references.
 */
using UnityEngine;
using UnityEngine.UI;

public class Allref : MonoBehaviour
{
    /// <summary>
    /// Each static mirrors the underscored Inspector field of the same name below.
    /// </summary>
    public static LevelManager levelmanger;
    public static GameObject[] Cars;
    public static GameObject[] CarCameras;
    public static GameObject rcccamera;
    public static GameObject rcccameraObj;
    public static GameObject[] GiantBalls;
    public static GameObject FirstLevelCam;
    public static GameObject[] rccControls;
    public static GameObject toSteeringWheelBtn;
    public static GameObject toButtonBtn;
    public static GameObject[] SecondGiantBalls;

    public LevelManager _levelmanger;
    public GameObject[] _Cars;
    public GameObject[] _CarCameras;
    public GameObject _rcccamera;
    public GameObject _rcccameraObj;
    public GameObject[] _GiantBalls;
    public GameObject _FirstLevelCam;
    public GameObject[] _rccControls;
    public GameObject _toSteeringWheelBtn;
    public GameObject _toButtonBtn;
    public GameObject[] _SecondGiantBalls;

    public static AudioSource FXCarBlast;
    public AudioSource _FXCarBlast;

    /// <summary>
    /// The statics stay unset until this runs, so readers must use them after Awake; with several
    /// Allref instances, the last one to wake overwrites the others.
    /// </summary>
    private void Awake()
    {
        levelmanger = _levelmanger;
        Cars = _Cars;
        CarCameras = _CarCameras;
        rcccamera =_rcccamera;
        rcccameraObj = _rcccameraObj;
        GiantBalls = _GiantBalls;
        FirstLevelCam = _FirstLevelCam;
        rccControls = _rccControls;
        toSteeringWheelBtn = _toSteeringWheelBtn;
        toButtonBtn = _toButtonBtn;
        FXCarBlast = _FXCarBlast;
        SecondGiantBalls = _SecondGiantBalls;

    }

}
