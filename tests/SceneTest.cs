using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests run one at a time, each on fresh statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as the start does, on fresh statics, and reads what it prints.
public abstract class SceneTest
{
	protected readonly StringWriter output = new StringWriter();

	protected SceneTest()
	{
		Fresh();
		Console.SetOut(output);
		Program.Start();
	}

	// Every static of the game, the stand-ins and the start as a new process has it.
	protected static void Fresh()
	{
		foreach (Type type in new[] { typeof(GameFlow), typeof(Engine), typeof(Program) }.SelectMany(t => t.Assembly.GetTypes()))
			if (!type.IsGenericTypeDefinition && !type.IsDefined(typeof(CompilerGeneratedAttribute))) {
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (type.TypeInitializer != null) {
					// Reflection runs a static constructor only once, so it is called from new code.
					DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, type.Module, true);
					ILGenerator il = init.GetILGenerator();
					il.Emit(OpCodes.Call, type.TypeInitializer);
					il.Emit(OpCodes.Ret);
					init.Invoke(null, null);
				}
			}
	}

	// Frames as the start runs them on an input line.
	protected static void Run(int frames, params string[] words)
	{
		Program.Run(frames, words);
	}

	protected static GameObject Find(string name)
	{
		return Engine.objects.First(o => o.name == name);
	}

	protected static BuilderController Duck(int i)
	{
		return Scene.ducks[i];
	}

	protected static Transform Sea => Find("sea").transform;

	protected static void SetY(Transform t, float y)
	{
		t.position = new Vector3(t.position.x, y, t.position.z);
	}

	protected static void SetX(Transform t, float x)
	{
		t.position = new Vector3(x, t.position.y, t.position.z);
	}
}
