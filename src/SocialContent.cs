/*
 * One social link with a gem reward. Initialize stores GemReward in SecureInt form, GetReward
 * decodes it, and Claim marks the link as taken.
 */
using System;
using UnityEngine;
[Serializable]
public class SocialContent
{
    public string Title;

    public string Url;

    public Sprite Icone;

    public int GemReward;

    public String ButtonText;


    bool mClaimed = false;

    public bool Claimed { get { return mClaimed; } }

    public void Claim()
    {
        mClaimed = true;
    }

    public int GetReward()
    {
        return SecureInt.Decrypt(GemReward);
    }

    public void Initialize()
    {
        GemReward = SecureInt.Encrypt(GemReward);
    }


}
