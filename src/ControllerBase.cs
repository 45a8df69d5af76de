using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Called with a model's reply to the message an observer registered for.
/// </summary>
public delegate void dataObserver(object msg);

/// <summary>
/// Ties one screen's models and views together: models and views are found by class name, and
/// each reply a model receives goes to the observers registered for its message id.
/// </summary>
public class ControllerBase : MonoBehaviour
{
    private Dictionary<string, ModelBase> mModels = new Dictionary<string, ModelBase>();
    private Dictionary<string, ViewBase> mViews = new Dictionary<string, ViewBase>();
    private Dictionary<uint, List<dataObserver>> mObservers = new Dictionary<uint, List<dataObserver>>();

    /// <summary>
    /// The model gets this controller, then its own initialize (public or not) runs, if it has one.
    /// </summary>
    public void addModel(ModelBase model)
    {
        model.Controller = this;
        mModels[model.GetType().Name] = model;
        callByName(model, "initialize");
    }

    public void addView(ViewBase view)
    {
        view.Controller = this;
        mViews[view.GetType().Name] = view;
        callByName(view, "initialize");
    }

    public ModelBase findModel(string name)
    {
        ModelBase model;
        mModels.TryGetValue(name, out model);
        return model;
    }

    public ViewBase findView(string name)
    {
        ViewBase view;
        mViews.TryGetValue(name, out view);
        return view;
    }

    public void registerDataObserver(uint msgId, dataObserver observer)
    {
        List<dataObserver> list;
        if (!mObservers.TryGetValue(msgId, out list))
        {
            list = new List<dataObserver>();
            mObservers[msgId] = list;
        }
        if (!list.Contains(observer))
            list.Add(observer);
    }

    public void notifyDataObservers(uint msgId, object msg)
    {
        List<dataObserver> list;
        if (mObservers.TryGetValue(msgId, out list))
        {
            foreach (dataObserver observer in list.ToArray())
                observer(msg);
        }
    }

    /// <summary>
    /// Runs the named method of the named model.
    /// </summary>
    public void requestModel(string modelName, string method)
    {
        ModelBase model = findModel(modelName);
        if (model == null)
        {
            Utility.DebugLogError("ControllerBase: no model " + modelName);
            return;
        }
        callByName(model, method);
    }

    private static void callByName(object target, string method)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        if (m != null)
            m.Invoke(target, null);
    }
}
