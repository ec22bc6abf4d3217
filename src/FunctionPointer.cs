/// <summary>
/// Callbacks run by Scheduler when their time comes.
/// </summary>
public delegate void FunctionPointer();

public delegate void ParameterizedFunctionPointer(object[] args);
