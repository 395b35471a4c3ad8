/*
 * Unit of a service's check interval; stored as 0 (seconds) to 3 (days).
 */
namespace ElviRel.Models
{
    public enum FrequencyType
    {
        ftSeconds,
        ftMinutes,
        ftHour,
        ftDay
    }
}
