/*
 * Checks the network layer's parsing and request-argument helpers without a GameRun: mapping JSON
 * replies into message objects, UserBaseData.Parse, and the field rules of NetworkArgument.
 */
using LitJson;
using NetworkUtils;
using Xunit;

public class NetworkUtilsTests
{
    [Fact]
    public void InventoryReplyFillsTheThreeListsAndReportsABadValue()
    {
        string json = "{\"success\":1,\"mlist\":[{\"material_id\":7,\"material_type\":2,\"amount\":3}]," +
            "\"ilist\":[{\"item_id\":11,\"amount\":\"many\"}],\"tlist\":[{\"trap_id\":5,\"attack\":40}]}";

        // The string "many" cannot become an int, so that amount stays 0 while the rest of the
        // reply still maps; the mapper records an error that names the field.
        MsgUserInventory inv = (MsgUserInventory)JsonMapperExtend.ToObject(typeof(MsgUserInventory), json);

        Assert.True(inv.isSuccess);
        Assert.Equal(7, inv.mlist[0].material_id);
        Assert.Equal(3, inv.mlist[0].amount);
        Assert.Equal(11, inv.ilist[0].item_id);
        Assert.Equal(0, inv.ilist[0].amount);
        Assert.Equal(40, inv.tlist[0].attack);
        Assert.True(JsonMapper.HasInterpretError());
        Assert.Contains("amount", JsonMapper.GetInterpretError());

        // The error state lives in JsonMapper, not in the result, and a later parse with no bad
        // value clears it.
        JsonMapperExtend.ToObject(typeof(MsgUserInventory), "{\"mlist\":[]}");
        Assert.False(JsonMapper.HasInterpretError());
    }

    [Fact]
    public void UserBaseDataParsesAnObjectOnly()
    {
        JsonData data = new JsonData();
        data["nickname"] = "Kaede";
        data["lv"] = 12;
        data["gold"] = 3500;

        UserBaseData user = UserBaseData.Parse(data);

        Assert.Equal("Kaede", user.nickname);
        Assert.Equal(12, user.lv);
        Assert.Equal(3500, user.gold);

        JsonData list = new JsonData();
        list.Add(1);
        // Parse accepts only a JSON object: an array or null gives null rather than throwing.
        Assert.Null(UserBaseData.Parse(list));
        Assert.Null(UserBaseData.Parse(null));
    }

    [Fact]
    public void NetworkArgumentFieldRules()
    {
        NetworkArgument arg = new NetworkArgument();
        // addField keeps the first value of a duplicate key, and modifyField changes only a key
        // already present, so token is not added.
        arg.addField("user_id", "1");
        arg.addField("user_id", "2");
        arg.modifyField("token", "x");
        Assert.Equal("1", arg.GetValue("user_id"));
        Assert.False(arg.HasKey("token"));

        arg.modifyField("user_id", "3");
        // addOrSetField adds a missing key and replaces an existing one; the string joins
        // key=value pairs with & in insertion order.
        arg.addOrSetField("token", "t");
        arg.addOrSetField("token", "u");
        Assert.Equal("3", arg.GetValue("user_id"));
        Assert.Equal("user_id=3&token=u", arg.convertToStringWithoutNewLine());

        arg.userObj = this;
        // clone leaves userObj behind and copies the fields, so removing from the copy does not
        // touch the original; with no fields the string is empty.
        NetworkArgument copy = arg.clone();
        Assert.Null(copy.userObj);
        Assert.Equal("u", copy.GetValue("token"));
        copy.removeField("token");
        Assert.True(arg.HasKey("token"));
        copy.removeField("user_id");
        Assert.True(copy.isEmpty);
        Assert.Equal(string.Empty, copy.convertToStringWithoutNewLine());
    }
}
