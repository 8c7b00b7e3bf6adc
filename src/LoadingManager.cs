using UnityEngine;

/// <summary>
/// The soft loading cover that blocks touches while a request or a scene load runs; each scene
/// makes its own (SceneLogic.Awake). It shows after the given delay unless hidden before then.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    static LoadingManager inst_;

    public static LoadingManager inst
    {
        get { return inst_; }
    }

    GameObject softLoading;
    bool isShowing;

    void Awake()
    {
        inst_ = this;
    }

    public void ShowSoftLoading(float delay = 0f)
    {
        isShowing = true;
        CancelInvoke("ShowSoftLoadingObject");
        Invoke("ShowSoftLoadingObject", delay);
    }

    void ShowSoftLoadingObject()
    {
        if (softLoading == null)
        {
            softLoading = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.SoftLoadingPrefabPath);
            softLoading.transform.SetParent(transform, false);
        }
        softLoading.SetActive(true);
    }

    public void HideSoftLoading()
    {
        isShowing = false;
        CancelInvoke("ShowSoftLoadingObject");
        if (softLoading != null)
            softLoading.SetActive(false);
    }

    public bool IsShowingLoading()
    {
        return isShowing;
    }
}
