// Element type of the effect prefab lists (ArrayHelper); it holds nothing the game reads.
public class EffectPrefab
{
}
