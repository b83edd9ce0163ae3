/*
 * Mirrors the car's health and turbo modules on HUD sliders in each LateUpdate, and pulses the
 * health or turbo icon on request. The car is found lazily in the scene unless assigned through
 * Car. With no car, the sliders are left as they are.
 */
using UnityEngine;
using System.Collections;

public class PowerBars : MonoBehaviour
{
    public UISlider HealthSlider;
    public UISlider TurboSlider;
    public UISlider TurboBonusSlider;
	public UISlider JumpSlider;

	public UILabel Turbo_x2Label;

    public GameObject HealthIcon;
    public GameObject TurboIcon;

    bool turboIsRun;
    bool healthIsRun; 

    /// <summary>
    /// Scale change per animation step. Ten steps grow an icon by 0.8, and ten more shrink it back.
    /// </summary>
    float speed = 0.08f;
    
    private CarController _carController;
    public CarController Car
    {
        get
        {
            if (_carController == null)
            {
                _carController = FindObjectOfType(typeof(CarController)) as CarController;
            }
            return _carController;
        } 
        set
        {
            _carController = value;
        }
    }

    void Start ()
    {
        useGUILayout = false; //в билд режиме со скриптами убирает кучу лишних сообщений в логе , теперь только критические ошибки
        if(Managers.Progress.Car().DoubleTurbo)
        {
			Turbo_x2Label.enabled = true;
        }
    }
    
    void LateUpdate ()
    {
        if (Car == null)
            return;

        if (HealthSlider != null)
        {
            HealthSlider.sliderValue = Car.ModuleHealth.Value/Car.ModuleHealth.MaxValue;
        }

        if (TurboSlider != null)
        {
            TurboSlider.sliderValue = Car.ModuleTurbo.Value/Car.ModuleTurbo.MaxValue;
        }

        // With double turbo, the bonus slider shows only the part above MaxValue: Value 150 of 100
        // gives 0.5, and anything below the maximum reads 0. Without double turbo this slider is
        // not touched.
        if (TurboBonusSlider != null)
        {
            if(Car.ModuleTurbo.DoubleTurbo)
            {
				if(Car.ModuleTurbo.Value >= Car.ModuleTurbo.MaxValue)
				{
					TurboBonusSlider.sliderValue = (Car.ModuleTurbo.Value - Car.ModuleTurbo.MaxValue) / Car.ModuleTurbo.MaxValue;
				}
				else
				{
					TurboBonusSlider.sliderValue = 0;
				}
            }
        }
    }

    public void AnimHealth()
    {
        StartCoroutine(AnimH()); 
    }

    public void AnimTurbo()
    {
        StartCoroutine(AnimT());  
    }

    IEnumerator AnimT()
    {
        // If a pulse is already running, the new call returns at once, so overlapping requests
        // never stack scale changes.
        if(turboIsRun) yield break;
        turboIsRun = true;

        float d = speed;
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds (0.01f);
            // Y is taken from the current x, so the icon stays uniformly scaled. Each step waits
            // at least 0.01 s, so a pulse lasts about 0.2 s, and longer when frames take more than
            // 0.01 s.
            TurboIcon.transform.localScale = new Vector3(TurboIcon.transform.localScale.x + d, TurboIcon.transform.localScale.x + d, 1); 
        }
        d = -d;
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds (0.01f);
            TurboIcon.transform.localScale = new Vector3(TurboIcon.transform.localScale.x + d, TurboIcon.transform.localScale.x + d, 1); 
        }  

        turboIsRun = false;
    }

    IEnumerator AnimH()
    {
        // Same pulse as AnimT, applied to the health icon with its own guard flag.
        if(healthIsRun) yield break;
        healthIsRun = true;

        float d = speed;
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds (0.01f);
            HealthIcon.transform.localScale = new Vector3(HealthIcon.transform.localScale.x + d, HealthIcon.transform.localScale.x + d, 1);
        }
        d = -d;
        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds (0.01f);
            HealthIcon.transform.localScale = new Vector3(HealthIcon.transform.localScale.x + d, HealthIcon.transform.localScale.x + d, 1);
        }

        healthIsRun = false;
    }
}
