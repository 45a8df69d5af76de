/*
 * Beyond MsgBase, this message holds an int goto_test_prod and a download_url string.
 */
using UnityEngine;

public class MsgWorldProdChk : MsgBase
{
    public int goto_test_prod;
    public string download_url;
}
