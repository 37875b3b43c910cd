/*
 * The enumerations shared across the game's scripts: character state and damage kind, difficulty,
 * the comparison choices used by conditions, Mecanim parameter kinds, animation event timing,
 * head-look target sources, orientation methods, trigger and collider roles, and path controls.
 * Members keep the order the callers list them in. Where a serialized field is left at its
 * default, the first member is the value it takes.
 */

/// <summary>
/// State of an ICharacter. Normal comes first so that a character whose CurrentState was never
/// set starts alive and able to take damage.
/// </summary>
public enum CharacterStatus
{
	Normal,
	/// <summary>
	/// ApplyDamage ignores every hit while in this state.
	/// </summary>
	Invulnerable,
	Dead
}

/// <summary>
/// Kind of a hit carried by DamageInfo and passed to GetDamageResistance.
/// </summary>
public enum DamageType
{
	Melee,
	Range
}

/// <summary>
/// Level held by IDifficulty and passed through SetDifficulty and GetDifficulty. No script reads
/// a particular level yet.
/// </summary>
public enum Difficulty
{
	Easy,
	Normal,
	Hard
}

/// <summary>
/// Comparison picked by a condition. Each caller decides which side holds the stored value, so
/// Greater does not mean the same order everywhere: TargetDistance and AnimatorStateProgress pass
/// when the measured value is above the stored one, while MecanimParameterCheck passes when the
/// stored value is above the animator's.
/// </summary>
public enum CompareMethod
{
	Equal,
	Greater,
	Less
}

/// <summary>
/// Test a ValueRange entry applies to an angle in TargetAngle. ExactValue compares with the
/// entry's ExactValue and ends the search at once, whatever the result.
/// </summary>
public enum ValueRangeCompareMethod
{
	ValueInsideRange,
	ValueOutsideRange,
	ExactValue
}

/// <summary>
/// Type of a Mecanim parameter held by MecanimParameter and MecanimAttribute. Bool, Float and
/// Integer pick the matching value field; Trigger has no value field, so the switches in
/// CharacterAction and MecanimParameterCheck skip it.
/// </summary>
public enum ParameterType
{
	Bool,
	Float,
	Integer,
	Trigger
}

/// <summary>
/// When an ActionEvent fires against the fractional normalized time of its animator state.
/// </summary>
public enum ExecutionMode
{
	/// <summary>
	/// Once, when the time reaches ExactValue.
	/// </summary>
	AtTime,
	/// <summary>
	/// Every check while the time is past ExactValue.
	/// </summary>
	ContinuouslyAfterTime,
	/// <summary>
	/// Every check while the time is before ExactValue.
	/// </summary>
	ContinuouslyBeforeTime,
	/// <summary>
	/// Every check while the time is within MinValue to MaxValue, both ends included.
	/// </summary>
	InsideRange,
	/// <summary>
	/// Every check while the time is below MinValue or above MaxValue.
	/// </summary>
	OutsideRange
}

/// <summary>
/// Where Camera3P takes the point the player's head looks at.
/// </summary>
public enum HeadTargetType
{
	/// <summary>
	/// Two units ahead of the look-at transform, along the camera's view or the target's forward.
	/// </summary>
	CameraForward,
	/// <summary>
	/// The position of HeadTargetTransform.
	/// </summary>
	HeadTarget,
	/// <summary>
	/// The point a ray through the mouse cursor hits.
	/// </summary>
	MouseTarget
}

/// <summary>
/// How PlayerOrient builds the rotation the player turns to.
/// </summary>
public enum OrientMethod
{
	/// <summary>
	/// Face the same way as the orient transform's forward.
	/// </summary>
	UseTargetDirection,
	/// <summary>
	/// Face from the player toward the orient transform's position.
	/// </summary>
	UseTargetPosition
}

/// <summary>
/// Whether an ObstacleTrigger turns its obstacles on or off.
/// </summary>
public enum TypeOfTrigger
{
	Activator,
	Deactivator
}

/// <summary>
/// Role of a TrapsActivator collider: an Alert collider raises the trap's alert flag and plays its
/// sound, an Attack collider sets the trap's activate flag.
/// </summary>
public enum colliderType
{
	Alert,
	Attack
}

/// <summary>
/// What a PathTrigger does to an iTween already on its target when the player enters or leaves.
/// With no tween present, entering always starts one and leaving starts one for Play or Resume.
/// </summary>
public enum PathControl
{
	Play,
	Pause,
	Resume,
	Stop,
	Delete
}

/// <summary>
/// How a CharacterAction forces its animator state on Execute: None leaves the transitions to
/// the animator, CrossFade and Play jump to the action's state.
/// </summary>
public enum ForceMode
{
	None,
	CrossFade,
	Play
}
