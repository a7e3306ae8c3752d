/*
 * Declares step count queries for the current count, a week and a given date. Both tokens are
 * optional and default to null, leaving authentication to the implementation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PodoChallenge.Models;

namespace PodoChallenge.Services.Interfaces
{
    public interface IStepCounterService
    {
        Task<string> GetStepCount(string accessToken = null, string refreshToken = null);
        Task<List<GraphData>> GetWeekStepCount(string accessToken = null, string refreshToken = null);
        Task<GraphData> GetStepCountByDate(DateTime date, string accessToken = null, string refreshToken = null);
    }
}
