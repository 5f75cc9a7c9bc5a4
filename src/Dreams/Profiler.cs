/*
 * Records nested timing samples as a tree. BeginSample appends a child under the active sample and
 * pushes it along with its start tick, and EndSample pops both and stores the duration in seconds.
 * RequestData hands the tree to a callback when no sample is open, or defers that until the
 * outermost EndSample, after which collection restarts on a fresh root.
 */
using System.Diagnostics;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Debug = UnityEngine.Debug;

namespace Dreams
{
	public class ProfileSample
	{
		public string Name;
		public double Duration;
		public List<ProfileSample> Children;

		public ProfileSample(string name)
		{
			Name = name;
		}

		public ProfileSample AppendSample(string name)
		{
			if (Children == null)
				Children = new List<ProfileSample>();

			var child = new ProfileSample(name);
			Children.Add(child);
			return child;
		}

		public string JsonSerialize()
		{
			return convert(this).ToString(Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>
		/// Each node becomes {"i": [name, duration]}, plus "_" with its children when it has any;
		/// for example, a root with one child A of 0.5 s gives
		/// {"i":["Root",0.0],"_":[{"i":["A",0.5]}]}.
		/// </summary>
		JObject convert(ProfileSample node)
		{
			var repr = new JObject();

			repr.Add("i", new JArray(node.Name, node.Duration));

			if (node.Children != null)
			{
				var children = new JArray();
				for (int i = 0; i < node.Children.Count; i++)
				{
					children.Add(convert(node.Children[i]));
				}

				repr.Add("_", children);
			}

			return repr;
		}
	}

	public static class Profiler
	{
		public delegate void DataPopulatedCallback(ProfileSample rootSample);

		static DataPopulatedCallback mCallback;

		static Stopwatch mWatch;

		static bool mDataRequested;
		static ProfileSample mActiveSample;
		static ProfileSample mRoot;
		static Stack<ProfileSample> mSampleStack;
		static Stack<long> mSampleStartMarks;

		static Profiler()
		{
			mWatch = new Stopwatch();
			mDataRequested = false;
			mRoot = new ProfileSample("Root");
			mSampleStack = new Stack<ProfileSample>();
			mSampleStartMarks = new Stack<long>();

			mWatch.Start();

			mSampleStack.Push(mRoot);
			mActiveSample = mRoot;
		}

		public static void BeginSample(string name)
		{
			mActiveSample = mActiveSample.AppendSample(name);
			mSampleStartMarks.Push(mWatch.ElapsedTicks);
			mSampleStack.Push(mActiveSample);
		}

		public static void EndSample()
		{
			// Ticks divided by Stopwatch.Frequency give seconds: 5,000,000 ticks at a frequency of
			// 10,000,000 is 0.5.
			mSampleStack.Pop().Duration =
				(double)(mWatch.ElapsedTicks - mSampleStartMarks.Pop()) / Stopwatch.Frequency;

			mActiveSample = mSampleStack.Peek();

			// A stack count of 1 means only the root is left, so a deferred request is served as
			// soon as the outermost sample closes.
			if (mDataRequested && mSampleStack.Count == 1)
			{
				PopulateData();
			}
		}

		static void PopulateData()
		{
			mDataRequested = false;

			mCallback.Invoke(mRoot);

			// A new root keeps later samples out of the tree already handed to the callback.
			mRoot = new ProfileSample("Root");
			mSampleStack.Clear();
			mSampleStack.Push(mRoot);
			mActiveSample = mRoot;
		}

		public static void RequestData(DataPopulatedCallback callback)
		{
			// Only the latest callback is kept; a second request before delivery replaces the
			// first.
			mCallback = callback;

			if (mSampleStack.Count == 1)
			{
				PopulateData();
			}
			else
			{
				mDataRequested = true;
			}
		}
	}
}
