/// <summary>
/// One server reply: a result code, -1 until set, a message and JSON data, each with its own
/// setter.
/// </summary>
public class RMD
{
    public int rc = -1;
    public string msg = string.Empty;
    public LitJson.JsonData data = null;

    public void setRc(int rc)
    {
        this.rc = rc;
    }
    public void setMsg(string msg)
    {
        this.msg = msg;
    }
    public void setData(LitJson.JsonData data)
    {
        this.data = data;
    }
}
