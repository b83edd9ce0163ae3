using UnityEngine;

/// <summary>
/// Replays the ghost saved by CarShadowSaver under "&lt;level&gt;_GhostRecord", one record per
/// physics step.
/// </summary>
public class CarShadowController : MonoBehaviour {

  //не меняется
  public Transform[] Wheels;           //колёса полупрозрачной машинки

  private string _recordName;

  private string _alllineReaded;    //вся запись целиком
  private string[] _arraySplited;       //Текущая используемая запись


  private char _separator = ' ';  //разделитель который используется при считке данных
  private char _separatorS = '|';
  private string[] _lineReaded = new string[10000];
  string shadow;
  /// <summary>
  /// Starts at 1 because element 0 holds the car header together with the first record.
  /// </summary>
  int i = 1;   //для считки записей
  bool started;

  void Awake() {
    _recordName = Application.loadedLevelName + "_GhostRecord";
    if (!PlayerPrefs.HasKey(_recordName)) {
      Destroy(gameObject);
      return;
    }
  }

  void Start() {
    if (!PlayerPrefs.HasKey(_recordName)) {
      return;
    }
    _arraySplited = new string[3];
    _alllineReaded = PlayerPrefs.GetString(_recordName);
    if (_alllineReaded == null) {
      Utility.SetActive(gameObject, false);
      return;
    }
    _lineReaded = _alllineReaded.Split(_separatorS);
  }

  void Update() {
    if (Managers.Race.LevelStarted && !started) {
      started = true;
    }
  }

  void FixedUpdate() {
    if (Time.timeScale != 0 && started) { //если игра не на паузе и уровень начался
      _arraySplited = _lineReaded[i].Split(_separator);

      // The trailing '|' leaves an empty last element, so reaching it hides the ghost.
      if (_arraySplited.Length < 2) {
        gameObject.SetActive(false);
        return;
      }

      transform.position = new Vector3(float.Parse(_arraySplited[0]), float.Parse(_arraySplited[1]), transform.position.z);
      transform.rotation = Quaternion.Euler(0, 0, float.Parse(_arraySplited[2]));//поворот машины
      foreach (Transform s in Wheels) {//вращение колёс
        // The saver stores the wheel angle divided by 5, so this multiplies it back.
        s.rotation = Quaternion.Euler(0, 0, byte.Parse(_arraySplited[3]) * 5);
      }
      i++;//считка следующей записи
    }
  }
}
