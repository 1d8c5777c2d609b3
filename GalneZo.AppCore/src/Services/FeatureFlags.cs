using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.MauiServices;
using System.Text.Json;

namespace GalneZo.AppCore.Services;

/// <summary>
/// Server-side switches. On by default — an unknown key or a not-yet-loaded list
/// reads as on, so a switch only takes something away once the server says so.
/// A failed call keeps whatever was known before.
/// </summary>
public sealed class FeatureFlags
{
	private const string CacheKey = "features.cache";
	private static readonly TimeSpan RefreshEvery = TimeSpan.FromMinutes(5);

	private readonly IFeatureCoreApiService _api;
	private readonly IMauiSettingsService _settings;
	private readonly TimeProvider _clock;
	/// <summary>
	/// Serialises refreshes so the cache load and the fetch never interleave. IsOn reads without
	/// it.
	/// </summary>
	private readonly SemaphoreSlim _gate = new(1, 1);
	private Dictionary<string, bool> _flags;
	private DateTimeOffset _fetched = DateTimeOffset.MinValue;

	public FeatureFlags(IFeatureCoreApiService api, IMauiSettingsService settings, TimeProvider clock)
	{
		_api = api;
		_settings = settings;
		_clock = clock;
	}

	public bool IsOn(string key) => _flags is null || !_flags.TryGetValue(key, out var on) || on;

	public async Task RefreshAsync(bool force = false)
	{
		await _gate.WaitAsync();
		try
		{
			// Cached values answer until the first call lands.
			if (_flags is null)
			{
				var cached = await _settings.Get<string>(CacheKey, string.Empty);
				if (!string.IsNullOrEmpty(cached))
					_flags = JsonSerializer.Deserialize<Dictionary<string, bool>>(cached);
			}

			// _fetched starts at MinValue and loading the cache doesn't set it, so the first call
			// always fetches.
			if (!force && _clock.GetUtcNow() - _fetched < RefreshEvery) return;

			var response = await _api.Get();
			// A failed reply leaves both the flags and _fetched untouched, so the next call
			// retries at once.
			if (response?.ResponseCode != "00" || response.Response is null) return;

			// Duplicate keys make ToDictionary throw, and the catch keeps the old flags.
			_flags = response.Response.ToDictionary(f => f.Key, f => f.IsOn);
			_fetched = _clock.GetUtcNow();
			await _settings.Save(CacheKey, JsonSerializer.Serialize(_flags));
		}
		catch (Exception)
		{
		}
		finally
		{
			_gate.Release();
		}
	}
}
