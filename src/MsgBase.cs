using System.Collections.Generic;

/// <summary>
/// Name and description of a dictionary id carried by a reply.
/// </summary>
public class DictItem
{
    public string name;
    public string description;
}

/// <summary>
/// A resource entry (icon file) carried by a reply.
/// </summary>
public class CommonRes
{
    public string res_filename;
}

/// <summary>
/// Base of every server reply: success is 1 on success, error holds the server's message, and the
/// dictionaries resolve the ids that the reply names.
/// </summary>
public class MsgBase
{
    public int success;
    public string error;
    public Dictionary<string, DictItem> dicts;
    public Dictionary<string, Dictionary<string, CommonRes>> comm_res;

    public bool isSuccess
    {
        get { return success == 1; }
    }

    private DictItem GetDict(int id)
    {
        DictItem item;
        if (dicts != null && dicts.TryGetValue(id.ToString(), out item))
            return item;
        return new DictItem();
    }

    public string GetDictName(int id)
    {
        return GetDict(id).name;
    }

    public string GetDictDesc(int id)
    {
        return GetDict(id).description;
    }

    public CommonRes GetCommRes(string id, string sub)
    {
        Dictionary<string, CommonRes> subs;
        CommonRes res;
        if (comm_res != null && comm_res.TryGetValue(id, out subs) && subs.TryGetValue(sub, out res))
            return res;
        return new CommonRes();
    }

    /// <summary>
    /// The icon file of a dictionary id (its first resource, "0").
    /// </summary>
    public string GetResIconName(int id)
    {
        return GetCommRes(id.ToString(), "0").res_filename;
    }
}
