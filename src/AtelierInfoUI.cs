/*
 * Clears the material name and count labels on wake, leaving the goal count as "/" and both counts
 * white, and loads the "Atelier" scene through the game scene manager when GoToAtelier is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.ResourceManager;

public class AtelierInfoUI : MonoBehaviour {

    // 재료 정보 //
    [SerializeField]
    private Text matNameText;
    [SerializeField]
    private Text matGoalCount;
    [SerializeField]
    private Text matOwnCount;

    public void MaterialInit()
    {
        
    }

    void Awake()
    {
        matNameText.text = string.Empty;
        matGoalCount.text = "/";
        matGoalCount.color = Color.white;
        matOwnCount.text = string.Empty;
        matOwnCount.color = Color.white;
    }

    public void GoToAtelier()
    {
        GameSceneManager.Instance.LoadSceneLevel("Atelier");
    }

    void Start()
    {
        
	}

    void Update()
    {
        
    }
}
