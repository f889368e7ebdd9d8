/// <summary>
/// Three named states, animated, ragdolled and blendToAnim, with no behaviour attached here.
/// </summary>
internal enum RagdollState
{
    animated,
    ragdolled,
    blendToAnim
}
