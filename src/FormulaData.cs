/*
 * Defines formula enums: comparisons, compound-assignment operators, percent or value setters,
 * rounding modes, value sources, and how status effects and skills end, trigger and target.
 */
using UnityEngine;

#pragma warning disable 162

public enum ValueCheck
{
	EQUALS = 0,         // equals
	LESS = 1,           // less than
	GREATER = 2         // greater than
}

public enum FormulaOperator
{
	/// <summary>
	/// DONE is 0 and marked as plain assignment, so a default FormulaOperator assigns rather than
	/// adds.
	/// </summary>
	DONE = 0,         // =
	ADD = 1,          // +=
	SUB = 2,          // -=
	MULTIPLY = 3,     // *=
	DIVIDE = 4,       // /=
	MODULO = 5,                  // %=
	POWER_OF = 6,                // ^=
	LOG = 7              // add 预留log以配合ui界面的转换
}

public enum ValueSetter
{
	PERCENT = 0,
	VALUE = 1,
}

public enum SimpleOperator
{
	ADD = 0,
	SUB = 1,
	SET = 2,
}

public enum StatusEffectEnd
{
	NONE = 0,
	TURN = 1,
	TIME = 2
}

public enum StatusConditionExecution
{
	CAST = 0,
	TURN = 1,
	TIME = 2
}

public enum SkillEffect
{
	NONE = 0,
	ADD = 1,
	REMOVE = 2
}

public enum SkillTarget
{
	SINGLE = 0,
	GROUP = 1,
	LINE = 2,
	NONE = 3
}

public enum Rounding
{
	NONE = 0,
	CEIL = 1,
	FLOOR = 2,
	ROUND = 3
}

public enum FormulaChooser
{
	VALUE = 0,
	STATUS = 1,
	FORMULA = 2,
	RANDOM = 3
}
