/*
 * Holds one in-game message behind read-only accessors, with a pipe-delimited text form. Zip
 * writes nine fields joined by '|'. Unzip splits on '|' and parses the fields back by position. It
 * treats the ninth field, importance, as optional, so an eight-field string reads as not
 * important. After creation, only the seen flag can change.
 */
using System;
using UnityEngine;

public class Message
{
    int mID, mType;
    string mTitle, mMsg, mURI; // represents URL
    bool mSeen;

    int mTimeStamp;
    bool mIsPublic, mIsImportant;
    public int ID { get { return mID; } }
    public MessageTypes Type { get { return (MessageTypes)mType; } }
    public string Title { get { return mTitle; } }
    public string Msg { get { return mMsg; } }
    public string URI { get { return mURI; } }

    public bool IsSeen { get { return mSeen; } }

    public void SetAsSeen()
    {
        mSeen = true;
    }

    

    /// <summary>
    /// Stored as epoch seconds and converted on every read.
    /// </summary>
    public DateTime TimeStamp { get { return global::TimeStamp.FromEpochTime(mTimeStamp);  } }
    public bool IsPublic { get { return mIsPublic; } }
    public bool IsImportant { get { return mIsImportant; } }

    public string Zip()
    {
        // Unzip reads fields by position, so title, body and URI must not contain '|'.
        return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", mID, mType, mTitle, mMsg, mURI, mSeen, mTimeStamp, mIsPublic ? 1 : 0, mIsImportant ? 1 : 0);
    }

    public static Message Unzip(string msgStr)
    {
        Message msg = new Message();
        var split = msgStr.Split('|');
        msg.mID = int.Parse(split[0]);
        msg.mType = int.Parse(split[1]);
        msg.mTitle = split[2];
        msg.mMsg = split[3];
        msg.mURI = split[4];
        // Zip writes the bool as True or False, and bool.Parse accepts both.
        msg.mSeen = bool.Parse(split[5]);
        msg.mTimeStamp = int.Parse(split[6]);
        msg.mIsPublic = int.Parse(split[7]) == 1;
        msg.mIsImportant = split.Length >= 9 ? int.Parse(split[8]) == 1 : false;

        return msg;
    }


}
