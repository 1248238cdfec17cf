// Scene #Main (build index 0): the managers, the loading canvas, the main camera, the event system
// and Engine, all kept through scene loads.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>
    /// Every object goes through Keep, so it outlives the loads of later scenes. The managers are
    /// made and filled before CanvasLoading; Prefabs.Fill reads the static prefabs, so
    /// Prefabs.BuildAll must have run first, as GameScenes.Register does before registering #Main.
    /// </summary>
    public static void Build()
    {
        // LocalizationManager first: CanvasLoading translates in its Awake.
        Keep("LocalizationManager", typeof(LocalizationManager));

        var ressources = Keep("RessourcesManager", typeof(RessourcesManager)).GetComponent<RessourcesManager>();
        Prefabs.Fill(ressources);

        var clothes = Keep("ClothesManager", typeof(ClothesManager)).GetComponent<ClothesManager>();
        Prefabs.Fill(clothes);

        var features = Keep("FeaturesManager", typeof(FeaturesManager)).GetComponent<FeaturesManager>();
        // All five feature flags are switched on after FeaturesManager's Awake has already run.
        features.InventoryEnabled = true;
        features.KnowledgesPanelEnabled = true;
        features.SkillsBarEnabled = true;
        features.MultipleMapEnabled = true;
        features.ThrowBallEnabled = true;

        // Keep uses Make.Go, not Make.Ui, so RectTransform is listed by hand ahead of Canvas.
        var canvasLoading = Keep("CanvasLoading", typeof(RectTransform), typeof(Canvas), typeof(CanvasLoading));
        var loading = canvasLoading.GetComponent<CanvasLoading>();
        loading.goMessage = Make.Txt("Message", canvasLoading);
        loading.goTextVersion = Make.Txt("Version", canvasLoading);
        loading.goLoadingIcon = Make.Img("LoadingIcon", canvasLoading);

        // The MainCamera tag is what Camera.main looks up; at z -10 the orthographic camera sits
        // in front of the 2D scene at z 0.
        var camera = Keep("Main Camera", typeof(Camera), typeof(PixelPerfectCamera), typeof(Camera2DFollowCustom), typeof(Camera2DMaxAreaView));
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);

        Keep("EventSystem", typeof(EventSystem));

        // Engine is added last and gets canvasLoading only after its Awake, so the loading canvas
        // is set from its Start on.
        var engine = Keep("Engine", typeof(AudioSource), typeof(AndroidCustomNotificationsManager), typeof(Engine));
        engine.GetComponent<Engine>().canvasLoading = canvasLoading;
    }

    /// <summary>
    /// Objects are made with no parent because DontDestroyOnLoad acts only on root objects.
    /// </summary>
    static GameObject Keep(string name, params Type[] components)
    {
        var go = Make.Go(name, null, components);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }
}
