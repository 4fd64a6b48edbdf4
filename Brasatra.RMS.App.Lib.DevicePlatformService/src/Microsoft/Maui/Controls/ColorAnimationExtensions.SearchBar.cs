#nullable enable
using System.Diagnostics;
using CommunityToolkit.Maui.Core.Extensions;

namespace Microsoft.Maui.Controls;
/// <summary>
/// Extension methods for animating colors.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("CommunityToolkit.Maui.SourceGenerators.Generators.TextColorToGenerator", "1.0.0.0")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ColorAnimationExtensions_SearchBar
{
	/// <summary>
	/// Animates the <see cref="InputView.TextColor"/>.
	/// </summary>
	/// <param name="element">The element to animate.</param>
	/// <param name="color">The ending color.</param>
	/// <param name="rate">The sleep time between frames in milliseconds.</param>
	/// <param name="length">The length of the animation in milliseconds.</param>
	/// <param name="easing">The <see cref="Easing" /> function to use. <see langword="null"/> will be linear.</param>
	/// <param name="token">Cancellation token for the animation task.</param>
	/// <exception cref="ArgumentNullException">Thrown if the <paramref name="element"/> is <see langword="null"/>.</exception>
	/// <exception cref="ArgumentException">Thrown if the <paramref name="element"/> is not a <see cref="SearchBar"/> type.</exception>
	/// <returns><see langword="true"/> if finished otherwise <see langword="false"/> if interrupted.</returns>
	public static Task<bool> TextColorTo(this SearchBar element, Color color, uint rate = 16, uint length = 250, Easing? easing = null, CancellationToken token = default)
	{
		// A token that is already cancelled throws here, before any argument check or change to
		// the element.
		token.ThrowIfCancellationRequested();

		ArgumentNullException.ThrowIfNull(element);
		ArgumentNullException.ThrowIfNull(color);

		if (element is not SearchBar searchBar)
		{
			throw new ArgumentException($"Element must implement ITextStyle", nameof(element));
		}
#pragma warning disable IDE0270 // Use coalesce expression
		// A null TextColor would break the start values read by RedTo and the others, so it is
		// replaced with transparent first; the animation then fades in from alpha 0.
		searchBar.TextColor ??= Colors.Transparent;
#pragma warning restore IDE0270 // Use coalesce expression

		var animationCompletionSource = new TaskCompletionSource<bool>();

		try
		{
			var animation = new Animation();

			// All four channels run over the full 0..1 span of one parent animation, so they move
			// together and finish at the same frame.
			animation.Add(0, 1, RedTo(element, color.Red));
			animation.Add(0, 1, GreenTo(element, color.Green));
			animation.Add(0, 1, BlueTo(element, color.Blue));
			animation.Add(0, 1, AlphaTo(element, color.Alpha));

			// The handle is the method name, so a second call on the same element uses the same
			// name and takes over the running animation.
			animation.Commit(element, nameof(TextColorTo), rate, length, easing, (_, _) => animationCompletionSource.SetResult(true));
		}
		catch (ArgumentException argumentException)
		{
			Trace.WriteLine($"{argumentException.GetType().Name} thrown in {typeof(ColorAnimationExtensions_SearchBar).FullName}: {argumentException.Message}");
			animationCompletionSource.SetResult(false);
		}

		// Cancelling the token ends only this wait; the animation itself keeps running on the
		// element.
		return animationCompletionSource.Task.WaitAsync(token);
	}

	internal static Animation RedTo(SearchBar element, float targetRed)
	{
		// The start value is read once when this is called, while the setter reads the current
		// colour on every frame to keep the other channels' progress.
		return new Animation(
			(v) => element.TextColor = element.TextColor.WithRed(v),
			element.TextColor.Red,
			targetRed);
	}

	internal static Animation GreenTo(SearchBar element, float targetGreen)
	{
		return new Animation(
			(v) => element.TextColor = element.TextColor.WithGreen(v),
			element.TextColor.Green,
			targetGreen);
	}

	internal static Animation BlueTo(SearchBar element, float targetBlue)
	{
		return new Animation(
			(v) => element.TextColor = element.TextColor.WithBlue(v),
			element.TextColor.Blue,
			targetBlue);
	}

	internal static Animation AlphaTo(SearchBar element, float targetAlpha)
	{
		return new Animation(
			(v) => element.TextColor = element.TextColor.WithAlpha((float)v),
			element.TextColor.Alpha,
			targetAlpha);
	}
}
